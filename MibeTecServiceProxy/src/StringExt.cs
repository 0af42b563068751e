/*
 * Adds a Truncate extension that keeps at most maxLength leading characters, returning null or
 * empty input unchanged.
 */
namespace MibeTecServiceProxy
{
	public static class StringExt
	{
		public static string Truncate ( this string value, int maxLength )
		{
			if ( string.IsNullOrEmpty ( value ) )
			{
				return value;
			}
			else if ( value.Length > maxLength )
			{
				return value.Substring ( 0, maxLength );
			}
			else
			{
				return value;
			}
		}
	}
}
