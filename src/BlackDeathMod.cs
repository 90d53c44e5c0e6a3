/*
 * Entry point the game loads for the mod. The constructor stores the manifest and creates the JSON
 * config. RegisterPrototypes then registers the mod's data classes in a fixed order. The other
 * interface members do nothing except log a message in Initialize.
 */
using Mafi;
using Mafi.Collections;
using Mafi.Core.Game;
using Mafi.Core.Mods;
using Mafi.Core.Prototypes;

namespace BlackDeathMod
{
    /// <summary>
    /// HSBMOD主类
    /// 负责HSBMOD的生命周期管理和注册
    /// </summary>
    public sealed class BlackDeathMod : IMod
    {
        // 模组清单，包含模组ID、名称、作者等信息
        public ModManifest Manifest { get; }
        
        // 是否为纯UI模组（HSBMOD是功能性模组，非UI）
        public bool IsUiOnly => false;
        
        // 模组配置（HSBMOD暂不使用此配置）
        public Option<IConfig> ModConfig => Option<IConfig>.None;
        
        // JSON配置对象，用于读写配置文件
        public ModJsonConfig JsonConfig { get; }

        /// <summary>
        /// HSBMOD构造函数
        /// </summary>
        /// <param name="manifest">HSBMOD清单，由游戏框架提供</param>
        public BlackDeathMod(ModManifest manifest)
        {
            Manifest = manifest;
            JsonConfig = new ModJsonConfig(this);
        }

        /// <summary>
        /// 注册所有自定义原型
        /// 这是HSBMOD最核心的方法，将所有游戏内容注册到游戏框架中
        /// </summary>
        /// <param name="registrator">原型注册器，用于注册HSBMOD定义的所有游戏组件</param>
        public void RegisterPrototypes(ProtoRegistrator registrator)
        {
            // Order matters here. Products come before the machine and recipe data, whose recipes
            // use the mod's product ids. The product data also reads its own products back with
            // GetOrThrow after registering them.
            registrator.RegisterData<BlackDeathDiseaseData>();
            registrator.RegisterData<BlackDeathProductsData>();
            registrator.RegisterData<BlackDeathMachineAndRecipesDef>();
            registrator.RegisterData<BlackDeathEdictsData>();
            
            Log.Info("HSBMOD原型注册完成");
        }

        // *** 以下为必须实现的接口方法，HSBMOD暂不需要特殊实现 ***
        
        public void RegisterDependencies(DependencyResolverBuilder depBuilder, ProtosDb protosDb, bool gameWasLoaded)
        {
            // HSBMOD暂不需要注册额外依赖
        }

        public void EarlyInit(DependencyResolver resolver)
        {
            // 早期初始化阶段，HSBMOD暂不需要特殊处理
        }

        public void Initialize(DependencyResolver resolver, bool gameWasLoaded)
        {
            // Only logs a message; nothing is resolved from the resolver.
            Log.Info("HSBMOD初始化完成");
        }

        public void MigrateJsonConfig(VersionSlim savedVersion, Dict<string, object> savedValues)
        {
            // HSBMOD暂不需要配置迁移
        }

        public void Dispose()
        {
            // HSBMOD暂不需要资源清理
        }
    }
}
