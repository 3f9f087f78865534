// The garden scene's shop dialog, dressing room and old cat-info panel, and State_Init's effect pools, as the scenes hold them (spec
// syntax: stubs/UnityEngine/Builder.cs): the shop's sections (cats, sale-off, offer, gift boxes, diamonds, coins) stacked in its scroll
// content, each with the label the shop scrolls to, the toy shop, the shared confirm dialog; the dressing room's four cloth slots and
// clothes panels.
using System.Linq;

namespace Host
{
	public static partial class Commands
	{
		const string Content = "UIFeatureContents/UIContents/";
		// Properties, not fields: the scene table (a static field of the other part) is built from them first.
		static string[] Sections => new[] { "Cats", "SaleOff", "Offer", "Gifts", "Diamonds", "Coins" };
		static string[] Rarities => new[] { "Common", "Rare", "Legend" };

		static string Items(params string[] items) => string.Join("\t", items);

		static string Refs(string field, params string[] paths) => field + "=" + string.Join(",", paths.Select(p => ">" + p));

		// The anchors, pivot and size (null: as they are) of the object at path.
		static string Layout(string path, string anchorMin, string anchorMax, string pivot = null, string sizeDelta = null) =>
			Items(new[] { ("anchorMin", anchorMin), ("anchorMax", anchorMax), ("pivot", pivot), ("sizeDelta", sizeDelta) }
				.Where(v => v.Item2 != null).Select(v => path + ":RectTransform." + v.Item1 + "=" + v.Item2).ToArray());

		// A section at the shop's scroll content: sized, with the label the shop lines up when it scrolls there.
		static string Section(string name, string component) => Items(Content + name + "=" + component, Content + name + ":RectTransform.sizeDelta=1080,800",
			Content + name + "/Label=Text", Content + name + "/Label#pos=0,380,0");

		static string ShopManagerSpec() => Items(new[] { "ShopManager", "UIFadeSystems=Image", "UIFadeSystems#active=false", "UILockPosition#pos=0,700,0",
			"UIFeatureScroll=ScrollRect", "UIFeatureContents=Image", Content + "Offer=",
			Section("Cats", "CatShop"), Section("SaleOff", "SaleOFFShop"), Section("Gifts", "GiftShop"), Section("Diamonds", "MoreDiamonds"), Section("Coins", "MoreCoins"),
			"ShopManager.UIContents=>UIFeatureContents/UIContents", "ShopManager.OfferContent=>" + Content + "Offer",
			Refs("ShopManager.ShopContents", Sections.Select(s => Content + s).ToArray()),
			Refs("ShopManager.LabelLockPosition", Sections.Select(s => Content + s + (s == "Offer" ? "" : "/Label")).ToArray()),
			Content + "Cats/TimeLeft=Text", Content + "Cats/RefreshIn=Text", Content + "SaleOff/TimeLeft=Text", Content + "SaleOff/RefreshIn=Text",
			Refs("ShopManager.timeCoutDown", Content + "Cats/TimeLeft", Content + "SaleOff/TimeLeft"),
			Refs("ShopManager.refreshIn", Content + "Cats/RefreshIn", Content + "SaleOff/RefreshIn"),
			// One confirm dialog serves the coin packs and the "no ads" notice of both currency sections.
			"MoreCoinDialog=DialogMoreCoin", "MoreCoinDialog/btnAccept=Button", "MoreCoinDialog/btnNotNow=Button",
			"MoreCoinDialog/btnAccept:Button.onClick+=DialogMoreCoin.Accept", "MoreCoinDialog/btnNotNow:Button.onClick+=DialogMoreCoin.Close",
			// The item detail the slots open, with its buy and close buttons.
			"ShopConfig=ShopDetails", "ShopConfig/UIDialogDetail/btnBuyDetail=Button", "ShopConfig/UIDialogDetail/btnCloseDetail=Button",
			"ShopConfig/UIDialogDetail/btnBuyDetail:Button.onClick+=ShopDetails.DoBuy", "ShopConfig/UIDialogDetail/btnCloseDetail:Button.onClick+=ShopDetails.CloseTheDetailShop",
			"UIToysContents=Image", "UIToysContents/Toys=ToyShop", "UIToysContents/Toys:ToyShop.itemPrefab=@prefabs/simulation/shop/ToySlot" }
			.Concat(Rarities.SelectMany(r => new[] {
				Content + "Cats/" + r + "=CatSlot", Content + "Cats/" + r + ":CatSlot.typeCatSlot=" + (r == "Common" ? "common" : r == "Rare" ? "rare" : "legend"),
				Content + "Cats/" + r + "/Buy" + r + "Cat=Button", Content + "Cats/" + r + ":CatSlot.buy=>Buy" + r + "Cat",
				Content + "SaleOff/" + r + "=SaleOFFItems", Content + "SaleOff/" + r + "/Buy" + r + "Sale=Button", Content + "SaleOff/" + r + "/Buy" + r + "Sale:Button.onClick+=SaleOFFItems.DoBuy",
				Content + "Gifts/" + r + "=GiftSlot", Content + "Gifts/" + r + ":GiftSlot.giftType=" + r,
				Content + "Gifts/" + r + "/Buy" + r + "Box=Button", Content + "Gifts/" + r + ":GiftSlot.buy=>Buy" + r + "Box" }))
			.Concat(new[] {
				Content + "Cats:CatShop.commonCatSlot=>Common", Content + "Cats:CatShop.rareCatSlot=>Rare", Content + "Cats:CatShop.legendCatSlot=>Legend",
				Content + "SaleOff:SaleOFFShop.CommonItems=>Common", Content + "SaleOff:SaleOFFShop.RareItems=>Rare", Content + "SaleOff:SaleOFFShop.LegendItems=>Legend",
				Refs(Content + "Gifts:GiftShop.gitfSlots", Rarities) })
			// Currency packs: small, medium, big, and the free one a rewarded video gives; each button shows its name, gain and price, and
			// a diamond button's overlay image greys it out while a purchase runs.
			.Concat(new[] { "Diamonds", "Coins" }.SelectMany(s => Enumerable.Range(0, 4).SelectMany(i => new[] {
				Content + s + "/Pack" + i + "=Button", Content + s + "/Pack" + i + "/Name=Text", Content + s + "/Pack" + i + "/Gain=Text",
				Content + s + "/Pack" + i + "/Price=Text", Content + s + "/Pack" + i + "/Lock=Image", Content + s + "/Pack" + i + "/Lock#active=false",
				Content + s + "/Pack" + i + ":Button.onClick+=" + (s == "Coins" ? "MoreCoins" : "MoreDiamonds") + ".OnTouch" + new[] { "Small", "Medium", "Big", "Free" }[i] + "PackButton" })))
			.Concat(new[] {
				Refs(Content + "Diamonds:MoreDiamonds.UIPackName", Enumerable.Range(0, 4).Select(i => "Pack" + i + "/Name").ToArray()),
				Refs(Content + "Diamonds:MoreDiamonds.txtDiamondGains", Enumerable.Range(0, 4).Select(i => "Pack" + i + "/Gain").ToArray()),
				Refs(Content + "Diamonds:MoreDiamonds.txtPrice", Enumerable.Range(0, 3).Select(i => "Pack" + i + "/Price").ToArray()),
				Refs(Content + "Diamonds:MoreDiamonds.ButtonArr", Enumerable.Range(0, 4).Select(i => "Pack" + i + "/Lock").ToArray()),
				Content + "Diamonds:MoreDiamonds.buttonReward=>Pack3", Content + "Diamonds/BtnNoAds=Button", Content + "Diamonds/BtnNoAds:Button.onClick+=MoreDiamonds.OnTouchNoAds",
				Refs(Content + "Coins:MoreCoins.UIPackName", Enumerable.Range(0, 4).Select(i => "Pack" + i + "/Name").ToArray()),
				Refs(Content + "Coins:MoreCoins.txtCoinGains", Enumerable.Range(0, 4).Select(i => "Pack" + i + "/Gain").ToArray()),
				Content + "Coins:MoreCoins.butonReward=>Pack3", Content + "Coins:MoreCoins.DisableButtonReward=>Pack3/Lock", Content + "Coins/BtnNoAds=Button", Content + "Coins/BtnNoAds:Button.onClick+=MoreCoins.OnTouchNoAds" })
			.ToArray());

		// The bottom menu (eCards, the inventory the tutorial points at, the shop), the camera and the HUD's buttons, with the listeners the scene saved.
		static string HudButtons() => Items(new[] { "panelMenuBottom/Button0:Button.onClick+=UI_SimulationDelegate.OnTouchECards(>)",
			"panelMenuBottom/Button1:Button.onClick+=UI_SimulationDelegate.OnTouchWareButton", "panelMenuBottom/Button2:Button.onClick+=UI_SimulationDelegate.OnTouchShowShopShortcutPanel",
			"panelMenuCamera/btnCamera=Button", "panelMenuCamera/btnCamera:Button.onClick+=>/SimulationInstanceBehaviour/cameraBehaviour:CameraBehaviour.TakePhoto" }
			.Concat(new[] { "btnCoinShop:OnTouchCoinShopButton", "btnDiamondShop:OnTouchDiamondShopButton", "btnCatbook:OnTouchCatbook", "btnDailyReward:OnTouchShowDialogDailyReward",
				"btnDonateBox:OnTouchShowDonateBox", "btnMoreFood:OnTouchShowDialogMoreFood", "btnGetSocial:OnTouchGetSocialButton", "btnInviteFriend:OnTouchInviteFriendButton",
				"btnAchievement:OnTouchAchievementButton", "btnMail:OnTouchMailBoxButton", "btnFbRequest:OnTouchGetFBRequestButton", "btnSocialMail:OnTouchGetSocialMailButton",
				"btnReloadBus:OnTouchReloadBusButton", "btnOption:OnTouchOptionButton", "btnMoreGame:OnTouchObvofenMoreGame", "btnMoreGame2:OnTouchVeltelioMoreGame",
				"btnOpenPanelCloth:OnTouchOpenPanelClothButton" }
				.SelectMany(b => new[] { "HUD/Canvas/" + b.Split(':')[0] + "=Button", "HUD/Canvas/" + b.Split(':')[0] + ":Button.onClick+=UI_SimulationDelegate." + b.Split(':')[1] }))
			.ToArray());

		// The older cat-info panel with its drag-and-drop cloth holders, waiting in the garden like the other dialogs (nothing opens it).
		static string CatInfoSpec() => Items(new[] { "CatInfo", "CatInfo.mMeoW=null", "CatInfo.panelSprites=3*", "CatInfo.avatarSprites=3*",
			"Info/TypeLabel=Text", "Info/RateLabel=Text", "Info/LiveLabel=Text", "Info/BellyLabel=Text",
			"Info/txtType=Text", "Info/txtRate=Text", "Info/txtLive=Text", "Info/txtBelly=Text",
			"CatInfo.txtType=>Info/txtType", "CatInfo.txtRate=>Info/txtRate", "CatInfo.txtLive=>Info/txtLive", "CatInfo.txtBelly=>Info/txtBelly",
			"expBar/Fill=", "AvatarCat=SkeletonAnimation,MeshRenderer", "AvatarCat/meowAttachHelper=MeowAttachHelper", "CatInfo.meowAttachHelper=>AvatarCat/meowAttachHelper",
			"txtName:InputField.onEndEdit+=CatInfo.OnEditDone" }
			.Concat(new[] { "Hat:Head", "Face:Face", "Necklace:Neck", "Wing:Wings" }.SelectMany(h => new[] {
				h.Split(':')[0] + "Holder=ClothHolder", h.Split(':')[0] + "Holder:ClothHolder.mType=" + h.Split(':')[1],
				"CatInfo." + h.Split(':')[0] + "Holder=>" + h.Split(':')[0] + "Holder" }))
			.ToArray());

		// The effect pools' prefabs, in the order of GlobalObjectPool.objectsIndex and objectFade: coins, diamonds, fish and xp that fly
		// to their counters, the star particles, the fireworks, and the fading picture of a bought item.
		static string GlobalObjectPoolSpec() => Items("GlobalObjectPool", "GlobalObjectPool.poolSize=5",
			"CoinFly=FlyToTargetBehaviour,SpriteRenderer", "CoinFly:FlyToTargetBehaviour.poolIndex=coinFly",
			"DiamondFly=FlyToTargetBehaviour,SpriteRenderer", "DiamondFly:FlyToTargetBehaviour.poolIndex=diamondFly",
			"FishFly=FlyToTargetBehaviour,SpriteRenderer", "FishFly:FlyToTargetBehaviour.poolIndex=fish",
			"XpFly=FlyToTargetBehaviour,SpriteRenderer", "XpFly:FlyToTargetBehaviour.poolIndex=xp",
			"StarFire=ParticleSystem", "FireworkA=ParticleSystem", "FireworkB=ParticleSystem", "FireworkShooter=ParticleSystem", "FireworkC=ParticleSystem",
			"ItemFade=FlyAndFade,SpriteRenderer",
			Refs("GlobalObjectPool.objects", "CoinFly", "DiamondFly", "FishFly", "XpFly", "StarFire", "FireworkA", "FireworkB", "FireworkShooter", "FireworkC"),
			Refs("GlobalObjectPool.objectFades", "ItemFade"));

		// The dressing room under its canvas: the cloth slots (head, face, neck, wings: the ShopType order), the clothes panel of each,
		// the price boxes the buy bar shows, the labelled buy, cancel and close buttons, and the next/previous cat buttons the shop view shows.
		// The room stands on the screen's foot, 1890 high: at anchored Y -1890 (where it starts) it is below the screen, at -1180 its top
		// part shows (the slot bar and the cat's name), at 0 the whole room: the buy bar mid-way (buy and cancel start beside the screen:
		// nothing to pay; close under the slot bar), the clothes panels below it.
		static string DressingRoomSpec() => Items(new[] { "Canvas,GraphicRaycaster", "DressingRoom=DressingRoomBehaviour", "DressingRoom:DressingRoomBehaviour.currentMeow=null",
			"DressingRoom/CoinBox/txtCoinCost=Text", "DressingRoom/DiamondBox/txtDiamondCost=Text",
			"DressingRoom:DressingRoomBehaviour.txtCoinCost=>CoinBox/txtCoinCost", "DressingRoom:DressingRoomBehaviour.txtDiamondCost=>DiamondBox/txtDiamondCost",
			"DressingRoom/btnBuy=Button", "DressingRoom/btnCancel=Button", "DressingRoom/btnClose=Button",
			"DressingRoom/allButton/NextMeow=Button", "DressingRoom/allButton/PrevMeow=Button", "DressingRoom/allButton#active=false",
			"DressingRoom/btnBuy:Button.onClick+=DressingRoomBehaviour.OnTouchBuy", "DressingRoom/btnCancel:Button.onClick+=DressingRoomBehaviour.OnTouchCancel",
			"DressingRoom/btnClose:Button.onClick+=DressingRoomBehaviour.OnTouchClose", "DressingRoom/allButton/NextMeow:Button.onClick+=DressingRoomBehaviour.OnTouchNextMeow",
			"DressingRoom/allButton/PrevMeow:Button.onClick+=DressingRoomBehaviour.OnTouchPrevMeow", "DressingRoom/txtCatName:InputField.onEndEdit+=DressingRoomBehaviour.OnRenameDone" }
			.Concat(new[] { "Head", "Face", "Neck", "Wings" }.SelectMany(t => new[] {
				"DressingRoom/Slots/Slot" + t + "=Button,ButtonSlotBehaviour", "DressingRoom/Slots/Slot" + t + "/priceTag#active=false",
				"DressingRoom/Slots/Slot" + t + "/priceTag/txtPrice=Text", "DressingRoom/Slots/Slot" + t + "/priceTag/imgCurrency=Image",
				"DressingRoom/Slots/Slot" + t + ":ButtonSlotBehaviour.txtPrice=>priceTag/txtPrice", "DressingRoom/Slots/Slot" + t + ":ButtonSlotBehaviour.imgCurrency=>priceTag/imgCurrency",
				"DressingRoom/Panels/Panel" + t + "=ClothShopPanelLoader", "DressingRoom/Panels/Panel" + t + ":ClothShopPanelLoader.type=" + t,
				// The panel's clothes in two rows of 318 wide cells from its left edge; the row runs on past the screen's right edge.
				Layout("DressingRoom/Panels/Panel" + t, "0,0", "1,1", null, "0,0"), "DressingRoom/Panels/Panel" + t + "/content=GridLayoutGroup",
				Layout("DressingRoom/Panels/Panel" + t + "/content", "0,0", "0,1", "0,1"),
				"DressingRoom/Panels/Panel" + t + "/content:GridLayoutGroup.cellSize=318,350", "DressingRoom/Panels/Panel" + t + "/content:GridLayoutGroup.constraint=FixedRowCount",
				// Each slot carries its panel's undress button (a panel's own children are hidden while another tab shows).
				"DressingRoom/Slots/Slot" + t + "/Undress" + t + "=Button",
				"DressingRoom/Panels/Panel" + t + ":ClothShopPanelLoader.btnUndress=>/Canvas/DressingRoom/Slots/Slot" + t + "/Undress" + t,
				"DressingRoom/Slots/Slot" + t + "/Undress" + t + ":Button.onClick+=>/Canvas/DressingRoom/Panels/Panel" + t + ":ClothShopPanelLoader.OnClickUnDress" }))
			.Concat(new[] {
				Refs("DressingRoom:DressingRoomBehaviour.slots", "Slots/SlotHead", "Slots/SlotFace", "Slots/SlotNeck", "Slots/SlotWings"),
				Refs("DressingRoom:DressingRoomBehaviour.panels", "Panels/PanelHead", "Panels/PanelFace", "Panels/PanelNeck", "Panels/PanelWings"),
				Layout("DressingRoom", "0,0", "1,0", "0.5,0", "0,1890"), "DressingRoom#pos=0,-1890,0", Layout("DressingRoom/Slots", "0,1", "1,1", "0.5,1", "0,300"),
				Layout("DressingRoom/txtCatName", "0.5,1", "0.5,1"), "DressingRoom/txtCatName#pos=0,-400,0", Layout("DressingRoom/btnClose", "0.5,1", "0.5,1"),
				"DressingRoom/btnClose#pos=0,-1138,0", "DressingRoom/btnBuy#pos=1180,0,0", "DressingRoom/btnCancel#pos=-1110,0,0", Layout("DressingRoom/Panels", "0,0", "1,0", "0.5,0", "0,700") })
			.ToArray());
	}
}
