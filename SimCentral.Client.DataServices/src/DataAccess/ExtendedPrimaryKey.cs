/*
 * Pairs a PrimaryKey with two long ids. Equality and hashing use only PrimaryKey, so two instances
 * with different TopObjectId or ObjectId count as the same key in a dictionary or set.
 */
using System;
using SimCentral.Client.DataServices.DataModel;

namespace SimCentral.Client.DataServices.DataAccess
    {
    public class ExtendedPrimaryKey
        {
        public PrimaryKey PrimaryKey
            {
            get;
            set;
            }

        public long TopObjectId
            {
            get;
            set;
            }

        public long ObjectId
            {
            get;
            set;
            }

        public override bool Equals( object obj )
            {
            var param = obj as ExtendedPrimaryKey;

            // Null or any other type compares unequal; the two long ids are never compared.
            return param != null && param.PrimaryKey.Equals( PrimaryKey );
            }

        public override int GetHashCode()
            {
            return PrimaryKey.GetHashCode();
            }
        }
    }
