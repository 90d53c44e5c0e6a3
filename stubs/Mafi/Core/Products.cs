// Stand-in for the game's API (namespace Mafi.Core.Products): products and their params.
using System.Collections.Generic;
using Mafi.Core.Prototypes;

namespace Mafi.Core.Products
{
    public class ProductProto : Proto
    {
        private readonly List<object> m_params = new List<object>();

        public string PrefabPath { get; }

        public string IconPath { get; }

        /// <summary>Params that the game reads for this product, such as its medical-supplies values.</summary>
        public IReadOnlyList<object> Params => m_params;

        public ProductProto(ID id, Str strings, string prefabPath, string iconPath)
            : base(id, strings)
        {
            PrefabPath = prefabPath;
            IconPath = iconPath;
        }

        public void AddParam(object param) => m_params.Add(param);
    }

    /// <summary>A product carried in whole units.</summary>
    public sealed class CountableProductProto : ProductProto
    {
        public CountableProductProto(ID id, Str strings, string prefabPath, string iconPath)
            : base(id, strings, prefabPath, iconPath)
        {
        }
    }
}
