/*
 * Declares one RunStep call for objects advanced a step at a time.
 */
namespace SimCentral.Client.DataServices.DataAccess
{
    public interface IRunOneStep
    {
        void RunStep();
    }
}
