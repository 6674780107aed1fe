using System;
using System.Collections.Generic;
using System.Linq;

namespace Talneren.Loyalty.Achievements
{
	/// <summary>
	/// Проверка прогресса в достижениях
	/// </summary>
	public class AchievementProgressChecker
	{
		private readonly IAchievementStorage _achievementStorage;

		private readonly IBonusBalanceStorage _bonusBalanceStorage;

		private readonly IPromocodeStorage _promocodeStorage;

		private readonly IRewardService _rewardService;

		public AchievementProgressChecker(IAchievementStorage achievementStorage, IBonusBalanceStorage bonusBalanceStorage, IPromocodeStorage promocodeStorage, IRewardService rewardService)
		{
			_achievementStorage = achievementStorage;
			_bonusBalanceStorage = bonusBalanceStorage;
			_promocodeStorage = promocodeStorage;
			_rewardService = rewardService;
		}

		/// <summary>
		/// Проверить состояния промокодов по всем пользователям
		/// Для сборки промокодов под рассылку
		/// </summary>
		public void Run()
		{
			//Кол-во достижений
			var achievements = _achievementStorage.GetActiveAchievements();
			if (achievements.Count <= 0)
				return;

			//Полученные бонусы
			var bonuses = 
				_bonusBalanceStorage.GetAllNotNullBalancesByTypes(achievements.Select(t => t.BonusTypeId).Distinct().ToList());
			
			//Полученные промокода
			var promocodes = _promocodeStorage.GetPromocodesByAchievementIds(achievements.Select(a => a.Id).Distinct().ToArray());
			
			// New codes are grouped by pool id, so GivePromocodes gets one list per pool and the
			// whole run is handed over in a single call.
			var poolPromocodes = new Dictionary<Guid, IList<Promocode>>();
			
			foreach (var achievement in achievements)
			{
				// Achievements whose bonus type has no non-zero balances are skipped.
				if (!bonuses.TryGetValue(achievement.BonusTypeId, out var bonusBalances))
					continue;
				
				foreach (var balance in bonusBalances)
				{
					//Определяем какой уровень достигнут
					var level = GetLevel(achievement, balance.Amount);
					
					//Определяем какой промокод получен по данному достижению для данного контакта
					var promocode = promocodes.FirstOrDefault(p => p.AchievementId == achievement.Id && p.ContactId == balance.ContactId);
					
					//Не пустой unlockedLevel - определяет, какое достижение выполнил пользователь
					if (level == null)
						continue;

					//Если код ещё не получен
					if (promocode == null)
					{
						//Подбираем пул для начисления + проверяем ограничения на пулы (по срокам, ограничению выдачи кодов),
						//Генерируем и приписываем код к список, чтобы 1 раз обратиться в БД
						if (!poolPromocodes.ContainsKey(level.Pool.Id))
							poolPromocodes[level.Pool.Id] = new List<Promocode>();
						
						// The code is only queued here and not written yet. A customer who gets a
						// new code in this run cannot be upgraded in the same run.
						poolPromocodes[level.Pool.Id].Add(new Promocode
						{
							AchievementId = achievement.Id,
							ContactId = balance.ContactId,
							Pool = level.Pool
						});
						continue;
					}
						
					//Если код есть, смотрим какое достижение выполнил пользователь, 
					// если достижение выше чем у имеющегося кода, то выполняем UpPromocodeLevel
					if (IsHigherLevel(achievement.Levels, promocode.Pool.Id, level))
						_rewardService.UpPromocodeLevel(promocode, level.Pool);
				}
			}

			//Начисляем промокода для
			_rewardService.GivePromocodes(poolPromocodes);
		}

		/// <summary>
		/// Проверить состояния промокодов конкретного пользователя 
		/// </summary>
		public void Run(Guid contactId)
		{
			//Кол-во достижений
			var achievements = _achievementStorage.GetActiveAchievements();
			if (achievements.Count <= 0)
				return;

			//Полученные бонусы
			var bonuses = 
				_bonusBalanceStorage.GetNotNullBalancesByTypesForContact(achievements.Select(t => t.BonusTypeId).Distinct().ToList(), contactId);
			
			//Полученные промокода
			var promocodes = _promocodeStorage.GetPromocodesByAchievementIds(achievements.Select(a => a.Id).Distinct().ToArray(), contactId);
			
			foreach (var achievement in achievements)
			{
				// Takes the first balance of the matching bonus type. If a contact has several
				// balances of one type, the rest are ignored.
				var balance = bonuses.FirstOrDefault(b => b.TypeId == achievement.BonusTypeId);
				if (balance == null)
					continue;
				
				//Определяем какой уровень достигнут
				var level = GetLevel(achievement, balance.Amount);
				
				//Определяем какой промокод получен по данному достижению для данного контакта
				var promocode = promocodes.FirstOrDefault(p => p.AchievementId == achievement.Id && p.ContactId == balance.ContactId);
				
				//Не пустой unlockedLevel - определяет, какое достижение выполнил пользователь
				if (level == null)
					continue;

				//Если код ещё не получен
				if (promocode == null)
				{
					// This path issues the code immediately, one call per achievement, with no
					// batching.
					_rewardService.GivePromocode(new Promocode
					{
						AchievementId = achievement.Id,
						ContactId = contactId,
						Pool = level.Pool
					});
					continue;
				}
					
				//Если код есть, смотрим какое достижение выполнил пользователь, 
				// если достижение выше чем у имеющегося кода, то выполняем UpPromocodeLevel
				if (IsHigherLevel(achievement.Levels, promocode.Pool.Id, level))
					_rewardService.UpPromocodeLevel(promocode, level.Pool);
			}
		}
		
		/// <summary>
		/// The current level is found through the pool of the existing code, so each level of an
		/// achievement needs its own pool. If no level uses that pool, the code is never upgraded.
		/// An equal or lower new level also leaves it unchanged.
		/// </summary>
		private bool IsHigherLevel(IList<Level> levels, Guid oldPoolId, Level newLevel)
		{
			var oldLevel = levels.FirstOrDefault(l => l.Pool.Id == oldPoolId);
			return oldLevel != null && newLevel.Amount > oldLevel.Amount;
		}
		
		
		/// <summary>
		/// Walks Levels in list order and stops at the first level whose Amount exceeds the
		/// balance, so Levels must be sorted by Amount ascending. With levels 100, 500, 1000 and a
		/// balance of 600, the 500 level is returned. Returns null when the list is empty or the
		/// first level is already out of reach.
		/// </summary>
		private Level GetLevel(Achievement achievement, double amount)
		{
			Level unlockedLevel = null;
			foreach (var level in achievement.Levels)
			{
				if (level.Amount <= amount)
					unlockedLevel = level;
				else
					return unlockedLevel;
			}

			return unlockedLevel;
		}
	}
}
