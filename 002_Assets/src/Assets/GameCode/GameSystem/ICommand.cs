/// <summary>
/// A global-namespace command contract with one Do method, separate from the Cynelor ICommand.
/// </summary>
public interface ICommand {
    void Do();
}
