// Stand-in for the product's hidden string table: each text is a placeholder that names its id.
namespace BFWR7XKogXOZqNefin
{
	public static class StringTable
	{
		public static string DJ0mTYhPL(int id)
		{
			return "DJ0mTYhPL" + id + "@localhost";
		}
	}
}
