/*
 * Contract for an administration action that starts with a context, reports progress through Steps
 * and GetState, can be stopped, and converts to an ActionDto.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Welletec.Vertical.Core;
namespace Welletec.Vertical.Web.Administration;

public interface IAction {
    Guid Id { get; }
    string Name { get; }
    List<ActionStep> Steps { get; }
    Task Start(ActionExecutionContext context);
    TechProcessState GetState();
    void Stop();
    ActionDto ToDto();
}
