using System;
using Ixvoto.Utilities;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

namespace SimCentral.Server.FrontEnd.Entities.ObveRo
{
    /// <summary>
    /// A simulation's integration data (the ObveRo add-in's, 036): the plant area its cases are published for. Kept as a
    /// data extension of the simulation, saved and loaded with it (ObveRoSerializer) and browsed by its clients as the
    /// simulation's extension data (ObveRoEntityDefinition).
    /// </summary>
    public class ObveRoInfo : SimObject
    {
        private string plantArea = string.Empty;

        public ObveRoInfo(ISimObject owner)
            : base(owner, "ObveRo", ItemTypes.ObveRo)
        {
        }

        /// <summary>The plant area; a change moves the revision on (the simulation's with it), which its clients' browse follows.</summary>
        public string PlantArea
        {
            get => plantArea;
            set
            {
                if (plantArea != (value ?? string.Empty))
                {
                    plantArea = value ?? string.Empty;
                    Revision++;
                }
            }
        }

        /// <summary>A simulation keeps one; it is not copied.</summary>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            throw new NotSupportedException(StringUtilities.FormatWith("{0} '{1}' cannot be copied.", ItemTypeString ?? ItemType.ToString(), Name));
        }
    }

    public static class ObveRoInfoHelper
    {
        /// <summary>The simulation's integration data, made (empty) the first time it is asked for.</summary>
        public static ObveRoInfo GetObveRoInfo(this ISimulation simulation)
        {
            var info = simulation.GetExtension<ObveRoInfo>();
            if (info == null)
            {
                info = new ObveRoInfo(simulation);
                simulation.AddExtension(info);
            }

            return info;
        }
    }
}
