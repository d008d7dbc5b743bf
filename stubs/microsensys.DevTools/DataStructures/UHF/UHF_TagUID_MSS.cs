// Stands in for the reader library (microsensys.DevTools), which is not part of this repository.
namespace microsensys.DevTools.DataStructures.UHF
{
    /// <summary>
    /// The product characters of a transponder ID: group, code and version are its characters 9,
    /// 10 and 11. A shorter ID throws.
    /// </summary>
    public class UHF_TagUID_MSS
    {
        public char ProductGroup { get; private set; }
        public char ProductCode { get; private set; }
        public char ProductVersion { get; private set; }

        public UHF_TagUID_MSS(string id)
        {
            ProductGroup = id[9];
            ProductCode = id[10];
            ProductVersion = id[11];
        }
    }
}
