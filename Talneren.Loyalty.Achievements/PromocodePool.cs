using System;

namespace Talneren.Loyalty.Achievements
{
	/// <summary>
	/// Пул промокодов
	/// </summary>
	public class PromocodePool
	{
		/// <summary>
		/// Ид
		/// </summary>
		public Guid Id { get; set; }

		/// <summary>
		/// Наличие срока действия
		/// </summary>
		public bool IsLimitValidity { get; set; }

		/// <summary>
		/// Срок действия кодов периода
		/// </summary>
		public int ValidityOfPromocodes { get; set; }

		/// <summary>
		/// Максимальное количество кодов за период
		/// </summary>
		public int MaxCodesAmount { get; set; }
		
		/// <summary>
		/// Шаблон кода
		/// </summary>
		public string CodePattern { get; set; }
	}
}
