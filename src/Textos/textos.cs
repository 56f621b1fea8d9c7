namespace Textos 
{
	public class textos
	{
		public textos()
		{
		}

		/// <summary>
		/// The Reiniciar button shows the same label as Comprobar; its handler clears the typed
		/// entries.
		/// </summary>
		public static string sReiniciar = "Prüfen";
		public static string sNou = "Neu";
		public static string sComprovar = "Prüfen";
		public static string sSolucio = "Lösung";
	}
}  
