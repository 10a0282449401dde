// Stand-in for the IGAWorks Android plugin's offerwall (Adpopcorn): it is not shown, only counted.
namespace IgaworksUnityAOS {
	public class IgaworksUnityPluginAOS {
		public static class Adpopcorn {
			public static int offerwallOpened;

			public static void openOfferwall() {
				offerwallOpened++;
			}
		}
	}
}
