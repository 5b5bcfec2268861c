// Stands in for the Google Play billing plug-in's product details (a SKU as the store lists it).
public class GoogleSkuInfo
{
	public string productId;
	public string price;
}
