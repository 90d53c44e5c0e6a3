/*
 * Registers the medical factory machine and the seven recipes it runs, using the game's fluent
 * prototype builders. The machine is built and added first because each recipe's Start call takes
 * the returned machine proto and ties the recipe to it. Recipes mix base-game products with the
 * mod's own. Several chain together: disinfectant base feeds strong disinfectant and albumin,
 * protein base feeds albumin and the vaccine, and strong disinfectant feeds the vaccine. The mod's
 * product ids come from the product classes, whose protos are registered by product data that the
 * mod registers before this class.
 */
using Mafi;
using Mafi.Base;
using Mafi.Core;
using Mafi.Core.Entities.Animations;
using Mafi.Core.Factory.Machines;
using Mafi.Core.Factory.Recipes;
using Mafi.Core.Mods;
using Mafi.Core.Prototypes;

namespace BlackDeathMod
{
    class BlackDeathMachineAndRecipesDef : IModData
    {
        /// <summary>
        /// Adds the machine and all of its recipes in one pass. Durations are per cycle. For
        /// example, the vaccine recipe gives 3 vaccines every 240 seconds, or 0.75 a minute, while
        /// the mask recipe gives 5 masks every 60 seconds.
        /// </summary>
        public void RegisterData(ProtoRegistrator registrator)
        {
            // The chain sets cost, a 300 kW power draw, layout, toolbar category, prefab, icon and
            // a looping animation before BuildAndAdd stores the proto and returns it for the
            // recipes below. Each layout row is ten tiles wide. Letter markers begin all seven
            // rows and end the middle four, while the recipes here need at most five inputs and
            // one output.
            var medicalFactory = registrator.MachineProtoBuilder.Start(
                    "HSB医疗工厂", 
                    BlackDeathLIDs.Machines.MedicalFactory,
                    "name of a machine"
                )
                .Description("专门用于生产治疗和预防HSB药物的工厂", 
                           "可处理多种医疗配方")
                .SetCost(GetMedicalFactoryCost())
                .SetElectricityConsumption(300.Kw())
                .SetLayout(
                    "A~>[4][4][4][4][4][4][4][4][4][9]   ", 
                    "C#>[4][4][4][4][4][4][4][4][4][2]>E#", 
                    "D#>[4][4][4][4][4][4][4][4][4][2]>F#",
                    "X#>[4][4][4][4][4][4][4][4][4][2]>G#",
                    "Y#>[4][4][4][4][4][4][4][4][4][2]>H#", 
                    "W~>[4][4][4][4][4][4][4][4][4][9]   ",
                    "B@>[4][4][4][4][4][4][4][4][4][9]   "
                )
                .SetCategories(new[] { Ids.ToolbarCategories.Production_General })
                .ShowTerrainDesignatorsOnCreation()
                .SetPrefabPath("Assets/TortaLin/HSY.prefab")
                .SetCustomIconPath("Assets/TortaLin/Icons/HSY/HSY.png")
                .SetAnimationParams(AnimationParams.Loop())
                .BuildAndAdd();

            // DisinfectantBase
            registrator.RecipeProtoBuilder
                .Start(
                    "消毒液原液生产", 
                    BlackDeathLIDs.Recipes.DisinfectantBaseRecipe, 
                    medicalFactory
                )
                .AddInput(5, Ids.Products.Limestone)  // 石灰石
                .AddInput(3, Ids.Products.Sulfur)     // 硫黄
                .AddInput(2, Ids.Products.Water)      // 水
                .AddOutput(4, DisinfectantBaseProduct.DisinfectantBase)
                .SetDuration(45.Seconds())
                .BuildAndAdd();
        
            // ProteinBase
            registrator.RecipeProtoBuilder
                .Start(
                    "生物蛋白基液生产", 
                    BlackDeathLIDs.Recipes.ProteinBaseRecipe, 
                    medicalFactory
                )
                .AddInput(4, Ids.Products.Soybean)    // 大豆
                .AddInput(2, Ids.Products.Sugar)      // 糖
                .AddInput(2, Ids.Products.Water)      // 水
                .AddOutput(5, ProteinBaseProduct.ProteinBase)
                .SetDuration(75.Seconds())
                .BuildAndAdd();
    
            // StrongDisinfectant
            registrator.RecipeProtoBuilder
                .Start(
                    "强效消毒液生产", 
                    BlackDeathLIDs.Recipes.StrongDisinfectantRecipe, 
                    medicalFactory
                )
                .AddInput(3, DisinfectantBaseProduct.DisinfectantBase)
                .AddInput(2, Ids.Products.Disinfectant)
                .AddOutput(3, StrongDisinfectantProduct.StrongDisinfectant)
                .SetDuration(60.Seconds())
                .BuildAndAdd();
        
            // Albumin
            registrator.RecipeProtoBuilder
                .Start(
                    "人体免疫白蛋白生产", 
                    BlackDeathLIDs.Recipes.AlbuminRecipe, 
                    medicalFactory
                )
                .AddInput(3, ProteinBaseProduct.ProteinBase)
                .AddInput(2, DisinfectantBaseProduct.DisinfectantBase)
                .AddInput(1, Ids.Products.Glass)
                .AddOutput(2, AlbuminProduct.Albumin)
                .SetDuration(120.Seconds())
                .BuildAndAdd();
    
            // Ventilator
            registrator.RecipeProtoBuilder
                .Start(
                    "呼吸机生产", 
                    BlackDeathLIDs.Recipes.VentilatorRecipe, 
                    medicalFactory
                )
                .AddInput(3, Ids.Products.Plastic)
                .AddInput(2, Ids.Products.Electronics)
                .AddInput(2, Ids.Products.Glass)
                .AddOutput(1, VentilatorProduct.Ventilator)
                .SetDuration(180.Seconds())
                .BuildAndAdd();
        
            // Mask
            registrator.RecipeProtoBuilder
                .Start(
                    "口罩生产", 
                    BlackDeathLIDs.Recipes.MaskRecipe, 
                    medicalFactory
                )
                .AddInput(3, Ids.Products.Ethanol)
                .AddInput(2, Ids.Products.Plastic)
                .AddInput(2, Ids.Products.Paper)
                .AddOutput(5, MaskProduct.Mask)
                .SetDuration(60.Seconds())
                .BuildAndAdd();
        
            // CovidVaccine
            registrator.RecipeProtoBuilder
                .Start(
                    "COVD疫苗生产", 
                    BlackDeathLIDs.Recipes.CovidVaccineRecipe, 
                    medicalFactory
                )
                .AddInput(3, ProteinBaseProduct.ProteinBase)
                .AddInput(2, StrongDisinfectantProduct.StrongDisinfectant)
                .AddInput(2, Ids.Products.Electronics)
                .AddInput(1, Ids.Products.Glass)
                .AddInput(1, Ids.Products.Salt)
                .AddOutput(3, CovidVaccineProduct.CovidVaccine)
                .SetDuration(240.Seconds())
                .BuildAndAdd();

            // Logged only after every BuildAndAdd above has returned, so it appears once the
            // machine and all recipes are added.
            Log.Info("HSB医疗工厂和所有工序注册成功");
        }

        /// <summary>
        /// Builds the factory's construction and upkeep cost: 50 CP, maintenance of 20 and 10 in
        /// two tiers, priority 8 and 10 workers. The Builder itself is returned where an
        /// EntityCostsTpl is declared, so this relies on the builder converting implicitly to the
        /// template type.
        /// </summary>
        private EntityCostsTpl GetMedicalFactoryCost()
        {
            return new EntityCostsTpl.Builder()
                .CP(50)
                .MaintenanceT1(20)  // 设备维护成本
                .MaintenanceT2(10)  // 高级维护成本
                .Priority(8)
                .Workers(10);       // 操作人员
        }
    }
}
