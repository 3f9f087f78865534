// Namespace that CatShop, CatSlot, GiftSlot and SaleOFFItems import; none of them uses a type
// from it, so it only has to exist.
namespace ProtoDef
{
}
