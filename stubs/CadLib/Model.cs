// Small stand-in replacement for CadLib written for XB, not the library: the drawing model with its
// tables, blocks and entities, and the context that copies references between models.
using System;
using System.Collections.Generic;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;

namespace WW.Cad.Model
{
    public partial class DxfModel
    {
        internal DxfModel()
        {
            Blocks = new DxfBlockCollection(this);
        }

        public DxfEntityCollection Entities { get; } = new DxfEntityCollection();
        public List<DxfLayer> Layers { get; } = new List<DxfLayer>();
        public List<DxfLineType> LineTypes { get; } = new List<DxfLineType>();
        public List<DxfTextStyle> TextStyles { get; } = new List<DxfTextStyle>();
        public List<DxfDimensionStyle> DimensionStyles { get; } = new List<DxfDimensionStyle>();
        public DxfBlockCollection Blocks { get; }
    }

    public enum ReferenceResolutionType
    {
        /// <summary>
        /// Copies keep pointing at the same table entries and blocks.
        /// </summary>
        AsIs,
        /// <summary>
        /// Copies point at the target model's entry of the same name; a missing one is cloned into
        /// the target first.
        /// </summary>
        CloneMissing,
        /// <summary>
        /// Copies point at the target model's entry of the same name, or at nothing where it has
        /// none.
        /// </summary>
        IgnoreMissing,
        /// <summary>
        /// Copies point at their own clones of the entries; a clone joins the target where it has
        /// no entry of that name.
        /// </summary>
        CloneAll,
        /// <summary>
        /// Copies point at no table entry or block.
        /// </summary>
        ClearAndDetach
    }

    public partial class CloneContext
    {
        private readonly DxfModel targetModel;
        private readonly ReferenceResolutionType resolution;

        public CloneContext(DxfModel sourceModel, DxfModel targetModel, ReferenceResolutionType referenceResolutionType)
        {
            this.targetModel = targetModel;
            resolution = referenceResolutionType;
        }

        internal DxfLayer Resolve(DxfLayer layer) => Resolve(layer, targetModel?.Layers, x => x.Name, x => x.Clone(this));
        internal DxfLineType Resolve(DxfLineType lineType) => Resolve(lineType, targetModel?.LineTypes, x => x.Name, x => x.Clone());
        internal DxfTextStyle Resolve(DxfTextStyle style) => Resolve(style, targetModel?.TextStyles, x => x.Name, x => x.Clone());
        internal DxfDimensionStyle Resolve(DxfDimensionStyle style) => Resolve(style, targetModel?.DimensionStyles, x => x.Name, x => x.Clone(this));

        private T Resolve<T>(T item, List<T> table, Func<T, string> name, Func<T, T> clone) where T : class
        {
            if (item == null || resolution == ReferenceResolutionType.AsIs || table == null)
            {
                return item;
            }
            if (resolution == ReferenceResolutionType.ClearAndDetach)
            {
                return null;
            }
            if (resolution == ReferenceResolutionType.CloneAll)
            {
                T own = clone(item);
                if (!table.Exists(x => string.Equals(name(x), name(item), StringComparison.OrdinalIgnoreCase)))
                {
                    table.Add(own);
                }
                return own;
            }
            T found = table.Find(x => string.Equals(name(x), name(item), StringComparison.OrdinalIgnoreCase));
            if (found != null || resolution == ReferenceResolutionType.IgnoreMissing)
            {
                return found;
            }
            T copy = clone(item);
            table.Add(copy);
            return copy;
        }
    }
}
