/*
 * Holds the checkout, object and type ids from a context DTO together with the user info and
 * dynamic-mode settings built from it, all fixed at construction.
 */
namespace Welletec.Vertical.Core.Loodsman;

internal class TechDataContext : ITechDataContext
{
	public int CheckoutId { get; }

	public int ObjectId { get; }

	public int TypeId { get; }

	public TechDataDynamicModeSettings DynamicModeSettings { get; } //настройки динамического режима

	public TechUserInfo UserInfo { get; } //настройки текущего пользователя

	public TechDataContext(TechDataContextDto context, TechUserInfoDto user)
	{
		CheckoutId = context.CheckoutId;
		ObjectId = context.ObjectId;
		TypeId = context.TypeId;
		UserInfo = new TechUserInfo(user);

		// A null DynamicMode yields default settings instead of null, so DynamicModeSettings is
		// never null; the repository reads its IsEmpty to choose between static and dynamic links.
		if (context.DynamicMode != null)
		{
			DynamicModeSettings = new TechDataDynamicModeSettings(context.DynamicMode);
		}
		else
		{
			DynamicModeSettings = new TechDataDynamicModeSettings();
		}
	}

	#region Explicit Members

	int ITechDataContext.CheckoutId => CheckoutId;

	int ITechDataContext.ObjectId => ObjectId;

	int ITechDataContext.TypeId => TypeId;

	ITechDataDynamicModeSettings ITechDataContext.DynamicModeSettings => DynamicModeSettings;

	ITechUserInfo ITechDataContext.UserInfo => UserInfo;

	#endregion
}
