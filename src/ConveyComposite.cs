/// <summary>
/// Three boolean steps for a transfer: a feasibility check, a preparation and the transfer itself.
/// </summary>
public interface ConveyComposite {
	
	bool CheckCanTransfer ();
	
	bool PrepareTransfer ();
	
	bool DoTransfer ();
	
}
