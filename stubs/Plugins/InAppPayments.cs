// Stands in for the app store's in-app billing: a purchase is answered unpaid, unless a test's own call set storePaysForTest.
public class InAppPayments
{
	public static string unlock_game = "unlock_game";
	public const int PURCHASE_FAILED = 1;
	public static bool storePaysForTest;

	public static void requestPurchase(string product)
	{
		inAppbillingCallback(product, storePaysForTest ? 0 : PURCHASE_FAILED);
	}

	public static void inAppbillingCallback(string product, int result)
	{
		if (result == 0 && product == unlock_game)
			LevelSelection.isUnlocked = true;
	}
}
