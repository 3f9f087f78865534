/// <summary>
/// Category of a shop config row. The name is the cloth type string ("Head", ...) used for
/// inventory keys and "Shop&lt;Type&gt;.&lt;id&gt;" text keys; Featured rows are cats, toys and boxes.
/// </summary>
public enum ShopItemType
{
	Head,
	Face,
	Neck,
	Wings,
	Featured
}
