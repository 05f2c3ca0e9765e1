/*
 * Carries one changed entity in an event: its id, its state and the names of its modified
 * properties.
 */
namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    using System.Collections.Generic;

    public class EntityChangedEventArgs
    {
        #region Properties
        public EntityRecord Record { get; set; }

        #endregion
    }

    public class EntityRecord
    {
        #region Properties
        public long Id { get; set; }

        public EntityState State { get; set; }

        public List<string> PropertiesModified { get { return this.propertiesModified; } }
        #endregion

        #region Private Members
        /// <summary>
        /// Created with the record; callers can add names but cannot replace the list.
        /// </summary>
        private readonly List<string> propertiesModified = new List<string>();
        #endregion
    }
}
