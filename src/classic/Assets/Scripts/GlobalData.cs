/// <summary>
/// Static and not const, so its value can change at run time.
/// </summary>
public class GlobalData {
	// edicion gratuita con anuncios
	public static bool isLite = true;
}
