/// <summary>
/// Names the banner sizes that ShowBanner takes; with Empty, the tests find no banner shown.
/// </summary>
public enum MyBannerSizeEnum {
	Empty,
	Banner
}
