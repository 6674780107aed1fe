namespace Talneren.Loyalty.Achievements
{
	/// <summary>
	/// Уровень достижения
	/// </summary>
	public class Level
	{
		/// <summary>
		/// Сумма для достижения уровня
		/// </summary>
		public int Amount { get; set; }

		/// <summary>
		/// Пул промокодов уровня
		/// </summary>
		public PromocodePool Pool { get; set; }
	}
}
