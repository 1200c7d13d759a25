// Stand-in for the Tangzx.ABSystem asset-bundle library: PanelDownload only names its namespace.
namespace Tangzx.ABSystem
{
    public class AssetBundleManager
    {
    }
}
