using System.Security.Cryptography;
using System.Text;

public class EncDec {

	// resumen hexadecimal del mundo, la clave y el dispositivo
	public static string getWorldChain(int world, string key, string device) {
		byte[] hash = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(world + ":" + key + ":" + device));
		StringBuilder chain = new StringBuilder();
		foreach (byte b in hash)
			chain.Append(b.ToString("x2"));
		return chain.ToString();
	}
}
