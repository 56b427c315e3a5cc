/*
 * Contract for a process that has an Id and start time, is started and stopped, and reports its
 * state as a DTO.
 */
using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core
{
    public interface ITechProcess
    {
        Guid Id { get; }
        DateTime DateStart { get; }
        void Start();
        void Stop();
        TechProcessDto GetState();
    }
}
