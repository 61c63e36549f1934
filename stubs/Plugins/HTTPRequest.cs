// Stands in for the publisher's promo-code service: there is no network here, and every code is refused ("0").
public class HTTPRequest
{
	public static string getResponse(string url) { return "0"; }
}
