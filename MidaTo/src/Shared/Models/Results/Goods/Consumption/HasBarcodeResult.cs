/*
 * Answers with one flag telling whether a barcode is present.
 */
namespace MidaTo.Shared.Models.Results.Goods.Consumption
{
    public class HasBarcodeResult : BaseResult
    {
        public bool HasBarcode { get; set; }
    }
}
