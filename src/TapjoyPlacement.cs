// The Tapjoy placements' kinds of balance: which video button earned the virtual currency.
public class TapjoyPlacement
{
	public enum BalanceType
	{
		LobbyAd,
		ShopAd,
	}
}
