/// <summary>
/// Holds a unit view reference and defines no behavior.
/// </summary>
public class BUnitViewCommandHandler  {

	public BUnitView unitView;

}
