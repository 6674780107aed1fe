using System;

namespace Talneren.Loyalty.Achievements
{
	/// <summary>
	/// Промокод
	/// </summary>
	public class Promocode
	{
		/// <summary>
		/// Ид промокода
		/// </summary>
		public Guid Id { get; set; }

		/// <summary>
		/// Пул промокода
		/// </summary>
		public PromocodePool Pool { get; set; }

		
		/// <summary>
		/// Ид достижения
		/// </summary>
		public Guid AchievementId { get; set; }
		
		/// <summary>
		/// Ид контакта
		/// </summary>
		public Guid ContactId { get; set; }
		
		/// <summary>
		/// Код
		/// </summary>
		public string Code { get; set; }

		/// <summary>
		/// Дата начала действия
		/// </summary>
		public DateTime StartDate { get; set; }
		
		/// <summary>
		/// Дата окончания действия
		/// </summary>
		public DateTime FinishDate { get; set; }
	}
}
