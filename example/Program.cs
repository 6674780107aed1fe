// Runs each job of the four parts as a caller would and prints what came back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Talneren.Creatio.DB;
using Talneren.Loyalty.Achievements;
using Talneren.Scheduler;
using Talneren.Tools.Service;
using Talneren.Tools.Service.JsonRequest;
using Terrasoft.Core;
using Terrasoft.Core.DB;

// The host asks a FLOOR function for its SQL, then the clone's.
var floor = new FloorQueryFunction(new QueryColumnExpression("[Bonus].[Amount]"));
// The builder already holds "SELECT ", and FLOOR is appended after it. This prints SELECT
// FLOOR([Bonus].[Amount]), which is the shape the FLOOR tests expect.
var sql = new StringBuilder("SELECT ");
floor.BuildSqlText(sql, new DBEngine());
Console.WriteLine($"FLOOR SQL:   {sql}");
// The clone writes into an empty builder. It holds its own copy of the expression, so it renders
// the same FLOOR([Bonus].[Amount]).
var cloneSql = new StringBuilder();
((FloorQueryFunction)floor.Clone()).BuildSqlText(cloneSql, new DBEngine());
Console.WriteLine($"FLOOR clone: {cloneSql}");

// One achievement with three levels, each its own pool; Dora already holds the first level's code.
var levels = new[] { 100, 500, 1000 }
	.Select(a => new Level { Amount = a, Pool = new PromocodePool { Id = Guid.NewGuid(), CodePattern = $"LEVEL{a}-" } })
	.ToList();
var achievement = new Achievement { Id = Guid.NewGuid(), BonusTypeId = Guid.NewGuid(), Levels = levels };
// One object fills all four roles the checker takes. Its storages read the balances and codes that
// Contact registers below, and its reward calls only print.
var loyalty = new Loyalty(achievement);
// Levels sit at 100, 500 and 1000. By the checker's tests, 650 earns the 500 level, 150 the 100
// level and 50 nothing. A contact at 1200 holding a first-level code has that code raised to the
// 1000 level and gets no new one.
var boris = loyalty.Contact("Boris", 650);
loyalty.Contact("Anna", 150);
loyalty.Contact("Carl", 50);
loyalty.Contact("Dora", 1200, levels[0].Pool);
var checker = new AchievementProgressChecker(loyalty, loyalty, loyalty, loyalty);
Console.WriteLine("Run():");
// With no contact given, new codes are gathered per pool into one GivePromocodes call, and raised
// codes go through UpPromocodeLevel.
checker.Run();
Console.WriteLine("Run(Boris):");
// The reward calls only print and store nothing, so the 650 contact still holds no code here. This
// run gives it one again, this time alone through GivePromocode.
checker.Run(boris);

// Two jobs every second, one of which throws, for about three seconds.
var scheduler = new Scheduler(new UserConnection());
// Both jobs run on a one-second interval. As the scheduler tests check, the throwing job does not
// stop the other one.
scheduler.AddJob(new PrintingJob(), Interval.FromSeconds(1));
scheduler.AddJob(new ThrowingJob(), Interval.FromSeconds(1));
scheduler.Start();
// Start returns at once, so this sleep keeps the program alive long enough for about three runs of
// each job.
Thread.Sleep(3500);

// Every class of this program that implements IGreeter.
var greeters = new SearcherService().GetClasses<IGreeter>();
// Only concrete classes are created, so this lists Hello and Welcome but not the interface.
Console.WriteLine($"IGreeter: {string.Join(", ", greeters.Select(g => g.GetType().Name))}");

// POST and PATCH to a listener on this machine that answers with what it received.
var freePort = new TcpListener(IPAddress.Loopback, 0);
// Port 0 lets the system pick a free loopback port. The port is read and released so HttpListener
// can bind it through a URL prefix, which must end with a slash.
freePort.Start();
var url = $"http://127.0.0.1:{((IPEndPoint)freePort.LocalEndpoint).Port}/";
freePort.Stop();
using var listener = new HttpListener();
listener.Prefixes.Add(url);
listener.Start();
// The loop answers exactly two requests, one for each call below, and echoes back the method,
// content type, header and body.
var server = System.Threading.Tasks.Task.Run(async () =>
{
	for (var i = 0; i < 2; i++)
	{
		var context = await listener.GetContextAsync();
		var request = context.Request;
		using var reader = new StreamReader(request.InputStream);
		var answer = Encoding.UTF8.GetBytes($"{request.HttpMethod}, {request.ContentType}, X-Token: {request.Headers["X-Token"]}, body: {await reader.ReadToEndAsync()}");
		await context.Response.OutputStream.WriteAsync(answer);
		context.Response.Close();
	}
});
// This nested initializer adds to the Headers dictionary that the new object already holds, so
// HttpRequestInfo must create it non-null.
var info = new HttpRequestInfo { Url = url, Headers = { ["X-Token"] = "secret" } };
Console.WriteLine($"POST answer:  {await new JsonRequest().PostAsync("{\"amount\":1}", info)}");
Console.WriteLine($"PATCH answer: {await new JsonRequest().PatchAsync("{\"amount\":2}", info)}");
// Awaiting the server lets the listener loop finish before the listener is disposed, and raises
// here any failure inside it.
await server;

/// <summary>
/// The caller's storages in memory, and a reward service that prints each call.
/// </summary>
class Loyalty : IAchievementStorage, IBonusBalanceStorage, IPromocodeStorage, IRewardService
{
	private readonly Achievement _achievement;
	private readonly Dictionary<Guid, string> _names = new Dictionary<Guid, string>();
	private readonly List<BonusBalance> _balances = new List<BonusBalance>();
	private readonly List<Promocode> _promocodes = new List<Promocode>();

	public Loyalty(Achievement achievement)
	{
		_achievement = achievement;
	}

	public Guid Contact(string name, double amount, PromocodePool pool = null)
	{
		var contactId = Guid.NewGuid();
		_names[contactId] = name;
		_balances.Add(new BonusBalance { ContactId = contactId, TypeId = _achievement.BonusTypeId, Amount = amount });
		if (pool != null)
			_promocodes.Add(new Promocode { AchievementId = _achievement.Id, ContactId = contactId, Pool = pool });
		return contactId;
	}

	public IList<Achievement> GetActiveAchievements() => new[] { _achievement };

	/// <summary>
	/// Neither this nor UsePromocodes is reached by the runs above; both throw if called.
	/// </summary>
	public IList<Achievement> GetAchievementsByPromocodes(Guid[] promocodeIds) => throw new NotSupportedException();

	public IDictionary<Guid, IList<BonusBalance>> GetAllNotNullBalancesByTypes(IList<Guid> bonusTypes) =>
		_balances.Where(b => bonusTypes.Contains(b.TypeId)).GroupBy(b => b.TypeId).ToDictionary(g => g.Key, g => (IList<BonusBalance>)g.ToList());

	public IList<BonusBalance> GetNotNullBalancesByTypesForContact(IList<Guid> bonusTypes, Guid contactId) =>
		_balances.Where(b => bonusTypes.Contains(b.TypeId) && b.ContactId == contactId).ToList();

	/// <summary>
	/// Every stored code belongs to the one achievement, so only the contact filter matters here.
	/// </summary>
	public IList<Promocode> GetPromocodesByAchievementIds(Guid[] achievementIds, Guid? contactId = null) =>
		_promocodes.Where(p => contactId == null || p.ContactId == contactId).ToList();

	public void GivePromocode(Promocode promocode) =>
		Console.WriteLine($"  GivePromocode: {_names[promocode.ContactId]} from pool {promocode.Pool.CodePattern}");

	/// <summary>
	/// Each dictionary value holds the codes of one pool, so the first code's pattern names the
	/// pool for the whole list.
	/// </summary>
	public void GivePromocodes(IDictionary<Guid, IList<Promocode>> promocodes) =>
		Console.WriteLine("  GivePromocodes: " + string.Join("; ", promocodes.Values.Select(codes =>
			$"pool {codes[0].Pool.CodePattern} for {string.Join(", ", codes.Select(c => _names[c.ContactId]))}")));

	public void UpPromocodeLevel(Promocode promocode, PromocodePool pool) =>
		Console.WriteLine($"  UpPromocodeLevel: {_names[promocode.ContactId]} from pool {promocode.Pool.CodePattern} to {pool.CodePattern}");

	public void UsePromocodes(Guid[] promocodeIds, Guid purchaseId, DateTime date) => throw new NotSupportedException();
}

class PrintingJob : IJob
{
	public void Execute(UserConnection userConnection) => Console.WriteLine($"Job ran at {DateTime.Now:HH:mm:ss}");
}

class ThrowingJob : IJob
{
	public void Execute(UserConnection userConnection)
	{
		Console.WriteLine($"Failing job ran at {DateTime.Now:HH:mm:ss}");
		throw new InvalidOperationException();
	}
}

interface IGreeter
{
}

class Hello : IGreeter
{
}

class Welcome : IGreeter
{
}
