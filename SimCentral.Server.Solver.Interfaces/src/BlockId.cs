/*
 * Identifies a solver block by Id plus an optional ParentId, where -1 means no parent and any
 * other value makes it a sub-block. Equality and hashing both use the pair, so two instances with
 * the same Id and ParentId match as dictionary or set keys.
 */
using System;
using System.Globalization;

namespace SimCentral.Server.Solver.Interfaces
{
    public class BlockId : IEquatable<BlockId>
    {
        public BlockId(int id, int parentId = -1)
        {
            this.Id = id;
            this.ParentId = parentId;
        }

        public int Id { get; set; }

        public int ParentId { get; set; }

        public override string ToString()
        {
            // A sub-block prints as "parent.id", e.g. BlockId(3, 7) gives "7.3", while a top-level
            // block prints only its id.
            return this.IsSubBlock ? this.ParentId.ToString() + "." + this.Id.ToString() : this.Id.ToString(CultureInfo.InvariantCulture);
        }

        public bool IsSame(int id, int parentId = -1)
        {
            return this.Id == id && this.ParentId == parentId;
        }

        public bool Equals(BlockId otherBlockId)
        {
            if (otherBlockId == null)
            {
                return false;
            }

            return this.IsSame(otherBlockId.Id, otherBlockId.ParentId);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as BlockId);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply wrap instead of throwing; e.g. Id 2, ParentId -1 gives
            // 794 ^ -1 = -795.
            return unchecked((this.Id * 397) ^ this.ParentId);
        }

        public bool IsSubBlock => this.ParentId != -1;
    }
}
