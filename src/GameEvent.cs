using System.Collections.Generic;

/// <summary>
/// One move that History can undo: the table cards taken and the pack cards that replaced them.
/// </summary>
public class GameEvent {
	public List<CardState> TableCards;
	public List<CardState> PackCards;
}
