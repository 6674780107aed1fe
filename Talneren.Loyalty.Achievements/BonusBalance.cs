using System;

namespace Talneren.Loyalty.Achievements
{
	/// <summary>
	/// Баланс бонусов
	/// </summary>
	public class BonusBalance
	{
		/// <summary>
		/// Ид пользователя
		/// </summary>
		public Guid ContactId { get; set; }

		/// <summary>
		/// Типид бонуса
		/// </summary>
		public Guid TypeId { get; set; }

		/// <summary>
		/// Сумма
		/// </summary>
		public double Amount { get; set; }
	}
}
