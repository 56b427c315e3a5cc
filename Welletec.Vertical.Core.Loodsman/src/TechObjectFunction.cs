/*
 * Binds one script function to one Loodsman object so it can be run on demand: Execute passes both
 * to the model's script engine, reached through the object's repository, and any failure comes
 * back as InvalidOperationException carrying only a message.
 */
namespace Welletec.Vertical.Core.Loodsman;

/// <summary>
/// Функция объекта Loodsman.
/// </summary>
/// <param name="function">Функция.</param>
/// <param name="owner">Объект Loodsman, для которого вызывается функция.</param>
internal class TechObjectFunction(ITechScriptFunction function, TechObject owner) : ITechObjectFunction
{
    /// <inheritdoc/>
    public bool CanExecute => true;

    /// <inheritdoc/>
    public ITechScriptFunction Function { get; } = function;

    /// <inheritdoc/>
    public TechObject Object { get; } = owner;

    /// <inheritdoc/>
    public async Task Execute()
    {
        try
        {
            await Object.Repository.Model.ScriptEngine.Invoke(Function, Object);
        }
        catch (ScriptExecutionException e)
        {
            // For a script error, the inner exception's message is used when there is one, else
            // the script error's own; the original exception is not attached.
            throw new InvalidOperationException(e.InnerException?.Message ?? e.Message);
        }
        catch (Exception e)
        {
            throw new InvalidOperationException(e.Message);
        }
    }

    #region ITechObjectFunction

    ITechObject ITechObjectFunction.Object => Object;

    ITechScriptFunction ITechObjectFunction.Function => Function;

    bool ITechObjectFunction.CanExecute => CanExecute;

    Task ITechObjectFunction.Execute() => Execute();

    #endregion
}
