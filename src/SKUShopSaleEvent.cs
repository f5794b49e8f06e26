/// <summary>
/// Reads a shop sale event from JSON: the type string picks the currency group (gold, gems or guild
/// marks) and the metadata SaleType picks multiply or sale-price mode, both case-insensitively,
/// with unmatched strings leaving the enum's default. Gold and gem sales also read ApplyTo: "all"
/// sets applyToAll, otherwise the leading digits go to applyToo, so "5x" gives 5 and no digits give
/// 0. Multiply sales read ItemMultiplier.
/// </summary>
public class SKUShopSaleEvent : SKUEvent
{	
	public ShopSaleGroup shopSaleGroup;
	public ShopSaleType shopSaleType;	
	
	public int applyToo = 0;
	public bool applyToAll;
	
	public float itemMultiplier = 0;
	
	public override void Init(SimpleJSON.JSONNode node)
	{
		base.Init(node);
		
		//	TYPE
		string typeString = (string)node["type"];		
		switch(typeString.ToLower())
		{
			case "goldsale":
				shopSaleGroup = ShopSaleGroup.Gold;
			break;
			case "gemsale":
				shopSaleGroup = ShopSaleGroup.Gems;
			break;
			case "guildmarksale":
				shopSaleGroup = ShopSaleGroup.GuildMarks;
			break;
		}		
		
		//	METADATA
		SimpleJSON.JSONNode md = node["metadata"];		
		string saleTypeString = (string)md["SaleType"];
		switch(saleTypeString.ToLower())
		{
			case "multiply":
				shopSaleType = ShopSaleType.Multiply;
			break;
			
			case "saleprice":
				shopSaleType = ShopSaleType.SalePrice;
			break;
		}				
		
		if(shopSaleGroup == ShopSaleGroup.Gold || shopSaleGroup == ShopSaleGroup.Gems)
		{
			string applyToInt = (string)md["ApplyTo"];
			
			if(string.Equals(applyToInt, "all", System.StringComparison.OrdinalIgnoreCase))
			{
				applyToAll = true;
			}
			else
			{
				applyToAll = false;

			
			string Parsed = System.Text.RegularExpressions.Regex.Match(applyToInt, @"^\d+").ToString();
			int.TryParse(Parsed, out applyToo);
			}
		}
		
		if(shopSaleType == ShopSaleType.Multiply)
		{
			itemMultiplier = md["ItemMultiplier"].AsFloat;
		}	
		
	}
}
