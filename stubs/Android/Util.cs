// Part of the stand-in for the Android platform: Android.Util (display metrics of a fixed phone, attribute sets).

namespace Android.Util
{
	public enum ComplexUnitType
	{
		Px = 0,
		Dip = 1,
		Sp = 2
	}

	public class DisplayMetrics : Java.Lang.Object
	{
		public int WidthPixels { get; set; } = 1080;

		public int HeightPixels { get; set; } = 2340;

		public float Density { get; set; } = 2.625f;

		public float ScaledDensity { get; set; } = 2.625f;
	}

	public interface IAttributeSet
	{
		int AttributeCount { get; }

		string GetAttributeName(int index);

		string GetAttributeValue(int index);

		string GetAttributeValue(string namespaceUri, string name);
	}
}
