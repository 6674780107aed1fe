/*
 * Tests drive AchievementProgressChecker over an in-memory class that is at once its achievement,
 * balance and code storages and its reward service. That class records each reward call in a list.
 * Each test registers contacts with a balance of the achievement's bonus type, optionally with a
 * code from one level's pool. It then runs the checker for all contacts or one and asserts on the
 * recorded calls. The achievement has levels at 100, 500 and 1000, each with its own pool, and
 * xUnit builds a fresh instance per test, so lists never carry over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Talneren.Loyalty.Achievements;
using Xunit;

namespace Talneren.Tests
{
	public class AchievementProgressCheckerTests
	{
		/// <summary>
		/// The caller's storages and reward service, in memory; the reward service records each call.
		/// </summary>
		private class Loyalty : IAchievementStorage, IBonusBalanceStorage, IPromocodeStorage, IRewardService
		{
			public readonly List<Achievement> Achievements = new List<Achievement>();
			public readonly List<BonusBalance> Balances = new List<BonusBalance>();
			public readonly List<Promocode> Promocodes = new List<Promocode>();
			public readonly List<Promocode> Given = new List<Promocode>();
			public readonly List<IDictionary<Guid, IList<Promocode>>> GivenByPool = new List<IDictionary<Guid, IList<Promocode>>>();
			public readonly List<(Promocode Promocode, PromocodePool Pool)> Upped = new List<(Promocode, PromocodePool)>();

			public IList<Achievement> GetActiveAchievements() => Achievements;

			public IList<Achievement> GetAchievementsByPromocodes(Guid[] promocodeIds) => throw new NotSupportedException();

			/// <summary>
			/// Zero balances are left out. Balances are grouped by bonus type, so a type with no
			/// balance has no key.
			/// </summary>
			public IDictionary<Guid, IList<BonusBalance>> GetAllNotNullBalancesByTypes(IList<Guid> bonusTypes) =>
				Balances.Where(b => b.Amount != 0 && bonusTypes.Contains(b.TypeId))
					.GroupBy(b => b.TypeId)
					.ToDictionary(g => g.Key, g => (IList<BonusBalance>)g.ToList());

			public IList<BonusBalance> GetNotNullBalancesByTypesForContact(IList<Guid> bonusTypes, Guid contactId) =>
				Balances.Where(b => b.Amount != 0 && bonusTypes.Contains(b.TypeId) && b.ContactId == contactId).ToList();

			/// <summary>
			/// Codes are matched on achievement and, when a contact is given, on that contact too.
			/// </summary>
			public IList<Promocode> GetPromocodesByAchievementIds(Guid[] achievementIds, Guid? contactId = null) =>
				Promocodes.Where(p => achievementIds.Contains(p.AchievementId) && (contactId == null || p.ContactId == contactId)).ToList();

			public void GivePromocode(Promocode promocode) => Given.Add(promocode);

			public void GivePromocodes(IDictionary<Guid, IList<Promocode>> promocodes) => GivenByPool.Add(promocodes);

			public void UpPromocodeLevel(Promocode promocode, PromocodePool pool) => Upped.Add((promocode, pool));

			public void UsePromocodes(Guid[] promocodeIds, Guid purchaseId, DateTime date) => throw new NotSupportedException();
		}

		private readonly Loyalty _loyalty = new Loyalty();

		private readonly Achievement _achievement = new Achievement
		{
			Id = Guid.NewGuid(),
			BonusTypeId = Guid.NewGuid(),
			Levels = new[] { 100, 500, 1000 }.Select(a => new Level { Amount = a, Pool = new PromocodePool { Id = Guid.NewGuid() } }).ToList()
		};

		public AchievementProgressCheckerTests()
		{
			_loyalty.Achievements.Add(_achievement);
		}

		/// <summary>
		/// Each use builds a new checker, with all four dependencies being the same recording
		/// object.
		/// </summary>
		private AchievementProgressChecker Checker => new AchievementProgressChecker(_loyalty, _loyalty, _loyalty, _loyalty);

		/// <summary>
		/// codeLevel indexes Levels: 0 gives a code from the 100 pool and 2 one from the 1000 pool.
		/// </summary>
		private Guid Contact(double amount, int? codeLevel = null)
		{
			var contactId = Guid.NewGuid();
			_loyalty.Balances.Add(new BonusBalance { ContactId = contactId, TypeId = _achievement.BonusTypeId, Amount = amount });
			if (codeLevel != null)
				_loyalty.Promocodes.Add(new Promocode { AchievementId = _achievement.Id, ContactId = contactId, Pool = _achievement.Levels[codeLevel.Value].Pool });
			return contactId;
		}

		[Fact]
		public void RunQueuesNewCodesByPoolInOneCallAndUpgradesLowerCodes()
		{
			var first = Contact(150);
			var second = Contact(600);
			var secondToo = Contact(700);
			// 150 reaches level 0, and 600 and 700 reach level 1. 1200 reaches level 2, and
			// because it holds a level 0 code it is upgraded rather than given a new one.
			var upgraded = Contact(1200, codeLevel: 0);

			Checker.Run();

			var byPool = Assert.Single(_loyalty.GivenByPool);
			// There are two pool keys, one for level 0 and one for level 1. Level 2 gets no new
			// code because its only contact is upgraded.
			Assert.Equal(2, byPool.Count);
			var firstCode = Assert.Single(byPool[_achievement.Levels[0].Pool.Id]);
			Assert.Equal((_achievement.Id, first, _achievement.Levels[0].Pool), (firstCode.AchievementId, firstCode.ContactId, firstCode.Pool));
			// Codes within a pool keep the order in which the balances were added.
			Assert.Equal(new[] { second, secondToo }, byPool[_achievement.Levels[1].Pool.Id].Select(p => p.ContactId));
			var up = Assert.Single(_loyalty.Upped);
			Assert.Equal((upgraded, _achievement.Levels[2].Pool), (up.Promocode.ContactId, up.Pool));
			// A full run never gives a code on its own.
			Assert.Empty(_loyalty.Given);
		}

		[Fact]
		public void RunGivesNothingForSameLevelCodesLowBalancesOrBonusTypesWithoutBalances()
		{
			// At level 1 with 600, this contact has nothing higher to reach. 99 is below the 100
			// level.
			Contact(600, codeLevel: 1);
			Contact(99);
			// This second achievement has a fresh bonus type that no balance uses, so nothing can
			// come of it.
			_loyalty.Achievements.Add(new Achievement { Id = Guid.NewGuid(), BonusTypeId = Guid.NewGuid(), Levels = _achievement.Levels });

			Checker.Run();

			// A full run still makes its single GivePromocodes call, only with no pools in it.
			Assert.Empty(Assert.Single(_loyalty.GivenByPool));
			Assert.Empty(_loyalty.Upped);
		}

		[Fact]
		public void RunForContactGivesItsNewCodeAtOnce()
		{
			var contactId = Contact(600);
			Contact(150);

			// Running for one contact gives its level 1 code at once, and the 150 contact is not
			// looked at.
			Checker.Run(contactId);

			var code = Assert.Single(_loyalty.Given);
			Assert.Equal((_achievement.Id, contactId, _achievement.Levels[1].Pool), (code.AchievementId, code.ContactId, code.Pool));
			Assert.Empty(_loyalty.GivenByPool);
			Assert.Empty(_loyalty.Upped);
		}

		[Fact]
		public void RunForContactUpgradesItsLowerCode()
		{
			var contactId = Contact(1200, codeLevel: 1);

			// 1200 is past the 1000 level, so the level 1 code is raised to level 2.
			Checker.Run(contactId);

			var up = Assert.Single(_loyalty.Upped);
			Assert.Equal((contactId, _achievement.Levels[2].Pool), (up.Promocode.ContactId, up.Pool));
			Assert.Empty(_loyalty.Given);
		}
	}
}
