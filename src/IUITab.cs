/// <summary>
/// A tab that slides in and out. direction (±1) gives the side; Show hides prevTab toward the
/// opposite side.
/// </summary>
public interface IUITab
{
    int GetID();
    void Hide(int direction);
    void Show(int direction, IUITab prevTab);
}
