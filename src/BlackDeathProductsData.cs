/*
 * Declares the mod's seven countable products, one static class each, every class holding a single
 * product id tagged with CountableProductAttribute that gives its prefab, display name and icon.
 * BlackDeathProductsData registers them by reflection: it scans each class's public static fields
 * and lets each attribute register its field's product. It then fetches every product back from
 * the prototype database and attaches a MedicalSuppliesParam. These lookups must come after the
 * registration loop, since GetOrThrow fails for a product not yet in the database.
 */
using System.Reflection;
using Mafi;
using Mafi.Base;
using Mafi.Core.Mods;
using Mafi.Core.Population;
using Mafi.Core.Products;

namespace BlackDeathMod
{
    // 消毒液原液产品
    public static class DisinfectantBaseProduct
    {
        /// <summary>
        /// The attribute holds what is needed to create the product proto. The field's id string is
        /// the key, and it equals the string used for the same product in BlackDeathLIDs.Products.
        /// </summary>
        [CountableProduct(
                "Assets/Base/Products/Countable/Disinfectant.prefab",
                "消毒液原液",
                "Assets/TortaLin/Icons/HSY/Disinfectant.png"
            )]
        public static readonly ProductProto.ID DisinfectantBase = new ProductProto.ID("DisinfectantBase");
    }

    // 强消毒液产品
    public static class StrongDisinfectantProduct
    {
        [CountableProduct(
                "Assets/Base/Products/Countable/Disinfectant.prefab",
                "强效消毒液",
                "Assets/TortaLin/Icons/HSY/StrongDisinfectantProduct.png"
            )]
        public static readonly ProductProto.ID StrongDisinfectant = new ProductProto.ID("StrongDisinfectant");
    }

    // 生物蛋白基液产品
    public static class ProteinBaseProduct
    {
        [CountableProduct(
                "Assets/Base/Products/Countable/MedicalSupplies.prefab",
                "生物蛋白基液",
                "Assets/TortaLin/Icons/HSY/ProteinBaseProduct.png"
            )]
        public static readonly ProductProto.ID ProteinBase = new ProductProto.ID("ProteinBase");
    }

    // 人体免疫白蛋白生产
    public static class AlbuminProduct
    {
        [CountableProduct(
                "Assets/Base/Products/Countable/MedicalSupplies3.prefab",
                "人体免疫白蛋白",
                "Assets/TortaLin/Icons/HSY/AlbuminProduct.png"
            )]
        public static readonly ProductProto.ID Albumin = new ProductProto.ID("Albumin");
    }

    // 呼吸机生产
public static class VentilatorProduct
    {
        [CountableProduct(
                "Assets/Base/Products/Countable/MedicalSupplies2.prefab",
                "呼吸机",
                "Assets/TortaLin/Icons/HSY/VentilatorProduct.png"
            )]
        public static readonly ProductProto.ID Ventilator = new ProductProto.ID("Ventilator");
    } 

    // 口罩生产
    public static class MaskProduct
    {
        [CountableProduct(
                "Assets/Base/Products/Countable/MedicalSupplies.prefab",
                "口罩",
                "Assets/TortaLin/Icons/HSY/MaskProduct.png" 
            )]
        public static readonly ProductProto.ID Mask = new ProductProto.ID("Mask");
    }

    // COVD疫苗生产
    public static class CovidVaccineProduct
    {
        [CountableProduct(
                "Assets/Base/Products/Countable/MedicalSupplies3.prefab",
                "COVD疫苗",
                "Assets/TortaLin/Icons/HSY/CovidVaccineProduct.png"
            )]
        public static readonly ProductProto.ID CovidVaccine = new ProductProto.ID("CovidVaccine");
    }

    /// 黑死病HSBMOD产品注册类
    public class BlackDeathProductsData : IModData
    {
        /// <summary>
        /// Products are registered in the order of the type array before any parameters are set. A
        /// class left out of the array gets no proto, and its GetOrThrow below would throw.
        /// </summary>
        public void RegisterData(ProtoRegistrator registrator)
        {
            // 注册待定产品
            var productTypes = new[]
            {
                typeof(DisinfectantBaseProduct),
                typeof(StrongDisinfectantProduct),
                typeof(ProteinBaseProduct),
                typeof(AlbuminProduct),
                typeof(VentilatorProduct),
                typeof(MaskProduct),
                typeof(CovidVaccineProduct)
                
            };

            // 遍历所有产品类型并注册带CountableProductAttribute的字段
            foreach (var productType in productTypes)
            {
                // Only public static fields are returned, so a private or instance field is
                // skipped even if it carries the attribute.
                var fields = productType.GetFields(
                    BindingFlags.Public | 
                    BindingFlags.Static);
                
                foreach (var field in fields)
                {
                    // Fields without the attribute give null and are passed over without being
                    // registered.
                    var countableProductAttr = field.GetCustomAttribute<CountableProductAttribute>();
                    if (countableProductAttr != null)
                    {
                        // The attribute builds the product proto from its own arguments and the
                        // field, then adds it through the registrator.
                        countableProductAttr.Register(registrator, field);
                        Log.Info($"注册HSBMOD产品: {field.Name}");
                    }
                }
            }

            // ======== 注册参数必须在所有产品注册之后 ========
            // 获取消毒液及其升级版
            var disinfectantBase = registrator.PrototypesDb
                .GetOrThrow<ProductProto>(DisinfectantBaseProduct.DisinfectantBase);
                
            // Each GetOrThrow throws if its id was not registered above, which stops registration
            // instead of attaching parameters to a missing product.
            var strongDisinfectant = registrator.PrototypesDb
                .GetOrThrow<ProductProto>(StrongDisinfectantProduct.StrongDisinfectant);

            var proteinBaseProduct = registrator.PrototypesDb
                .GetOrThrow<ProductProto>(ProteinBaseProduct.ProteinBase);
            
            var albuminProduct = registrator.PrototypesDb
                .GetOrThrow<ProductProto>(AlbuminProduct.Albumin);

            var ventilatorProduct = registrator.PrototypesDb
                .GetOrThrow<ProductProto>(VentilatorProduct.Ventilator);
            
            var maskProduct = registrator.PrototypesDb
                .GetOrThrow<ProductProto>(MaskProduct.Mask);
                
            var covidVaccineProduct = registrator.PrototypesDb
                .GetOrThrow<ProductProto>(CovidVaccineProduct.CovidVaccine);

            // 注册医疗物资参数（确保在所有产品创建之后）
            disinfectantBase.AddParam(new MedicalSuppliesParam(
                0.3.Upoints(),      // 质量点数
                5.Percent(),        // 潜在传染降低率
                0.2.Percent()       // 疾病获取概率
            ));

            // Compared with the base liquid, strong disinfectant has five times the quality points
            // (1.5 vs 0.3), six times the reduction rate (30% vs 5%) and 12.5 times the
            // probability value (2.5% vs 0.2%).
            strongDisinfectant.AddParam(new MedicalSuppliesParam(
                1.5.Upoints(),      // 质量点数
                30.Percent(),       // 潜在传染降低率
                2.5.Percent()       // 疾病获取概率
            ));

            proteinBaseProduct.AddParam(new MedicalSuppliesParam(
                0.4.Upoints(),      // 质量点数
                8.Percent(),        // 潜在传染降低率
                0.3.Percent()       // 疾病获取概率
            ));

            albuminProduct.AddParam(new MedicalSuppliesParam(
                2.0.Upoints(),      // 质量点数
                40.Percent(),       // 潜在传染降低率
                4.0.Percent()       // 疾病获取概率
            ));

            ventilatorProduct.AddParam(new MedicalSuppliesParam(
                2.5.Upoints(),      // 质量点数
                50.Percent(),       // 潜在传染降低率
                5.0.Percent()       // 疾病获取概率
            ));

            maskProduct.AddParam(new MedicalSuppliesParam(
                0.5.Upoints(),      // 质量点数
                10.Percent(),       // 潜在传染降低率
                0.5.Percent()       // 疾病获取概率
            ));

            // The vaccine has the largest values of all seven products, 3.0 points, 60% and 8%,
            // ahead of the ventilator's 2.5, 50% and 5%.
            covidVaccineProduct.AddParam(new MedicalSuppliesParam(
                3.0.Upoints(),      // 质量点数
                60.Percent(),       // 潜在传染降低率
                8.0.Percent()       // 疾病获取概率
            ));

            // Reached only when every lookup succeeded and all seven parameters were added.
            Log.Info("HSBMOD所有产品参数注册成功");
        }
    }
}
