/*
 * Holds the mod's product identifiers as shared, read-only values, so other code can refer to
 * products by field rather than repeating string literals; each ID is built once from its string
 * when the class is first used.
 */
using Mafi.Core.Products;

namespace BlackDeathMod
{
    /// <summary>
    /// Static readonly fields are shared by all callers, and no code can reassign them after
    /// initialization.
    /// </summary>
    public static class BlackDeathProducts
    {
        public static readonly ProductProto.ID DisinfectantBase = new ProductProto.ID("DisinfectantBase");
        public static readonly ProductProto.ID StrongDisinfectant = new ProductProto.ID("StrongDisinfectant");
        public static readonly ProductProto.ID ProteinBase = new ProductProto.ID("ProteinBase");
        public static readonly ProductProto.ID Albumin = new ProductProto.ID("Albumin");
        public static readonly ProductProto.ID Ventilator = new ProductProto.ID("Ventilator");
        public static readonly ProductProto.ID Mask = new ProductProto.ID("Mask");
        public static readonly ProductProto.ID CovidVaccine = new ProductProto.ID("CovidVaccine");
    }
}
