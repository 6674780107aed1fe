using System;
using System.Collections.Generic;

namespace Talneren.Loyalty.Achievements
{
	/// <summary>
	/// Хранилище достижений
	/// </summary>
	public interface IAchievementStorage
	{
		/// <summary>
		/// Получить список активных достижений
		/// </summary>
		/// <returns></returns>
		IList<Achievement> GetActiveAchievements();

		/// <summary>
		/// Получить список достижений по ИДам промокодов полученым за данное достижение
		/// </summary>
		/// <param name="promocodeIds">Промокода по которым выданы достижения</param>
		/// <returns></returns>
		IList<Achievement> GetAchievementsByPromocodes(Guid[] promocodeIds);
	}
	
	
	/// <summary>
	/// Хранилище баланса бонусов
	/// </summary>
	public interface IBonusBalanceStorage
	{
		/// <summary>
		/// Получить список ненулевых балансов контактов
		/// </summary>
		/// <param name="bonusTypes"></param>
		IDictionary<Guid, IList<BonusBalance>> GetAllNotNullBalancesByTypes(IList<Guid> bonusTypes);

		/// <summary>
		/// Получить список ненулевых балансов контактов
		/// </summary>
		/// <param name="bonusTypes"></param>
		/// <param name="contactId"></param>
		IList<BonusBalance> GetNotNullBalancesByTypesForContact(IList<Guid> bonusTypes, Guid contactId);
	}
	
	
	/// <summary>
	/// Хранилище промокодов
	/// </summary>
	public interface IPromocodeStorage
	{
		/// <summary>
		/// Получить выданные промокоды для данного списка достижений
		/// </summary>
		/// <param name="achievementIds">Ид достижений</param>
		/// <param name="contactId">Ид контакта, если требуется найти промокоды конкретного контакта</param>
		/// <returns></returns>
		IList<Promocode> GetPromocodesByAchievementIds(Guid[] achievementIds, Guid? contactId = null);
	}

	
	/// <summary>
	/// Сервис начислений
	/// </summary>
	public interface IRewardService
	{

		/// <summary>
		/// Выдать новый промокод
		/// </summary>
		/// <param name="promocode"></param>
		void GivePromocode(Promocode promocode);

		
		/// <summary>
		/// Выдать новые промокоды
		/// </summary>
		/// <param name="promocodes"></param>
		void GivePromocodes(IDictionary<Guid, IList<Promocode>> promocodes);


		/// <summary>
		/// Апнуть промокод
		/// </summary>
		/// <param name="promocode"></param>
		/// <param name="pool"></param>
		void UpPromocodeLevel(Promocode promocode, PromocodePool pool);


		/// <summary>
		/// Использовать промокоды контакта при покупке
		/// </summary>
		/// <param name="promocodeIds"></param>
		/// <param name="purchaseId"></param>
		/// <param name="date"></param>
		/// <returns></returns>
		void UsePromocodes(Guid[] promocodeIds, Guid purchaseId, DateTime date);
	}
}
