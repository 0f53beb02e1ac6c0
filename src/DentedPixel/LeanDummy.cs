/*
 * Declares an empty public class with no fields or methods.
 */
namespace DentedPixel
{
	public class LeanDummy 
	{
	}

}
