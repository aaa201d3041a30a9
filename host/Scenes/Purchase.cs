namespace Host
{
    /// <summary>The sales files: the sales pages and order forms, the shop, banners and marketing popups.</summary>
    public static partial class SceneBuilder
    {
        static void PurchaseFiles()
        {
            Scene("MHBLIxtaNix", canvas => Add(canvas, "MHBL", typeof(IxtaNix.IxtaNixMHBLController), typeof(IxtaNix.IxtaNixMHBLTotal)));
            Scene("ShopIxtaNix", canvas =>
            {
                Add<IxtaNix.ShopController>(canvas);
                Add<IxtaNix.MenuBottomController>(canvas, "MenuBottom");
            });
        }
    }
}
