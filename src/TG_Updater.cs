/// <summary>
/// Any implementer must provide a parameterless Deactivate method that returns nothing.
/// </summary>
public interface TG_Updater
{
    void Deactivate();
}
