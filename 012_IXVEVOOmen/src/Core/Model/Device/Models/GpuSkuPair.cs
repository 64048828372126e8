/*
 * Pairs a GPU string with a SKU string; both are set only through the constructor.
 */
namespace IXVEVO.Omen.Core.Model.Device.Models
{
    public class GpuSkuPair
     {
        public string Gpu { get; private set; }
        public string Sku { get; private set; }
        public GpuSkuPair(string gpu, string sku)
        {
            Gpu = gpu;
            Sku = sku;
        }
    }
}
