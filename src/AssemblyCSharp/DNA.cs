/*
 * Declares an empty DNA class whose constructor does nothing.
 */
namespace AssemblyCSharp
{
	public class DNA
	{
		public DNA ()
		{
		}
	}
}
