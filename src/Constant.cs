/*
 * The App42 application's keys, placeholders like the project's other keys.
 */
namespace AssemblyCSharp
{
	public class Constant
	{
		public string apiKey = "YOUR_APP42_API_KEY";
		public string secretKey = "YOUR_APP42_SECRET_KEY";
	}
}
