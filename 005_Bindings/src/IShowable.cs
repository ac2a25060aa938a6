/*
 * Lets a view be shown or hidden, with an optional callback for when it finishes.
 */
using System;

public interface IShowable {
	void Show(Action onComplete = null);
	void Hide(Action onComplete = null);
}
