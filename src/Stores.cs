/// <summary>
/// The stores ShowReclame can target; the preload scene picks GoogleStore.
/// </summary>
public enum Stores {
	GoogleStore,
	Amazon
}
