/*
 * Declares an empty widget container subclass with no members of its own.
 */
using UnityEngine;

public class ChatPanel : UIWidgetContainer {
	
}
