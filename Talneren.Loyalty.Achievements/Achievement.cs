using System;
using System.Collections.Generic;

namespace Talneren.Loyalty.Achievements
{
	/// <summary>
	/// Достижение
	/// </summary>
	public class Achievement
	{
		/// <summary>
		/// Ид достижения
		/// </summary>
		public Guid Id { get; set; }

		/// <summary>
		/// Ид типа бонуса
		/// </summary>
		public Guid BonusTypeId { get; set; }

		/// <summary>
		/// Уровни достижения
		/// </summary>
		public IList<Level> Levels { get; set; }
	}
}
