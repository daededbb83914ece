/*
 * Keeps a person's queue of actions in a linked list; the first node is the running action. An
 * action is started when it reaches the front, either by appendAction on an empty queue or by
 * update after the previous action finishes. An action whose start returns false is discarded.
 * Actions flagged dependentOnPreviousAction form a chain with the action before them: inserts
 * never split the chain, and removing the head destroys the chain with it. When the queue is empty
 * after an update, the refill event asks subscribers for more actions.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// Handles the persons queue of actions. 
/// </summary>
public class PersonActionManifest {
	private LinkedList<AbstractPersonAction> _actions = new LinkedList<AbstractPersonAction> ();

	public delegate void PersonActionManifestRefillEvent(PersonActionManifest manifest);

	/// <summary> Called when the person has no actions in the list to clue them in to refill themselves </summary>
	public event PersonActionManifestRefillEvent PersonActionManifestRefillRequest;

	public Person person { get; set; } // The person to send events too
	

	/// <summary>
	/// On an empty queue the action is started first and dropped if start fails. On a non-empty
	/// queue it is queued unstarted, and update starts it later. The returned node is null when
	/// nothing was added.
	/// </summary>
	public LinkedListNode<AbstractPersonAction> appendAction(AbstractPersonAction action, AppendBehavior behavior = AppendBehavior.AppendToEnd) {
		LinkedListNode<AbstractPersonAction> node = null;
		if (_actions.Count == 0 && !action.start())
			return node;
		
		if (behavior == AppendBehavior.AppendToEnd) {
			node = _actions.AddLast (action);
		} else if (behavior == AppendBehavior.InsertAtFront) {
			node = _actions.First;
			if (node == null) {
				node = _actions.AddFirst(action);
			} else {
				// InsertAtFront never displaces the running action. The new action goes after the
				// front and any dependent actions chained to it.
				LinkedListNode<AbstractPersonAction> insertBeforeNode = node.Next;
				while(insertBeforeNode != null && insertBeforeNode.Value.dependentOnPreviousAction) {
					insertBeforeNode = insertBeforeNode.Next;
				}

				if(insertBeforeNode != null) {
					node = _actions.AddBefore (insertBeforeNode, action);
				} else {
					node = _actions.AddLast (action);
				}
			}
		} else if (behavior == AppendBehavior.CancelCurrentAndInsertAtFront) {
			node = _actions.First;
			if (node == null) {
				node = _actions.AddFirst (action);
			} else if(node.Value.cancel()) {
				removeAndKillAnyDependents(node);
				node = null;
				
				if(action.start()) {
					node = _actions.AddFirst(action);
				}

			} else {
				LinkedListNode<AbstractPersonAction> insertBeforeNode = node.Next;
				while(insertBeforeNode != null && insertBeforeNode.Value.dependentOnPreviousAction) {
					insertBeforeNode = insertBeforeNode.Next;
				}

				if(insertBeforeNode != null) {
					node = _actions.AddBefore (insertBeforeNode, action);
				} else {
					node = _actions.AddLast (action);
				}
			}
		}

		return node;
	}

	/// <summary>
	/// Removes then destroys a specified node, will also remove and destroy any nodes that are dependent on this node.
	/// </summary>
	/// <param name="node">Node.</param>
	private void removeAndKillAnyDependents(LinkedListNode<AbstractPersonAction> node) {
		// Next is read before removal because LinkedList.Remove detaches the node from the list.
		LinkedListNode<AbstractPersonAction> currentNode = node.Next;
		node.Value.destroy ();
		_actions.Remove (node);
		
		while(currentNode != null) {
			if(currentNode.Value.dependentOnPreviousAction) {
				node = currentNode;
				currentNode = node.Next;
				node.Value.destroy ();
				_actions.Remove (node);
			} else {
				break;
			}
		}
	}

	/// <summary>
	/// Appends the actions. The first action is placed according to the behavior and the remaining
	/// actions follow it in order.
	/// </summary>
	/// <param name="actions">Actions.</param>
	/// <param name="behavior">Behavior.</param>
	public void appendActions(List<AbstractPersonAction> actions, AppendBehavior behavior = AppendBehavior.AppendToEnd) {
		if (actions.Count == 0)
			return;

		LinkedListNode<AbstractPersonAction> node = appendAction (actions [0], behavior);
		if (node == null)
			return;
	
		// The remaining actions are inserted directly after the first one in reverse order, which
		// leaves them in list order. Example: [A, B, C] gives A, C, then A, B, C.
		for (int x = actions.Count - 1; x > 0; x--) {
			_actions.AddAfter(node, actions[x]);
		}
	}

	public AbstractPersonAction currentAction() {
		LinkedListNode<AbstractPersonAction> node = _actions.First;
		if (node != null) {
			return node.Value;
		}
		return null;
	}
	
	public AbstractPersonAction nextAction() {
		LinkedListNode<AbstractPersonAction> node = _actions.First != null ? _actions.First.Next : null;
		if (node != null) {
			return node.Value;
		}
		return null;
	}

	public void consume(AbstractPersonAction action) {
		action.destroy ();
		_actions.Remove (action);
	}
	
	public void remove(AbstractPersonAction action) {
		action.destroy ();
		_actions.Remove (action);
	}

	public void bailCurrentAction() {
		// Expects a non-empty queue. The front action is removed with its dependants whatever
		// cancel returns.
		LinkedListNode<AbstractPersonAction> node = _actions.First;
		node.Value.cancel ();
		removeAndKillAnyDependents (node);
	}

	/// <summary>
	/// If the running action cancels, the whole queue is destroyed. Otherwise the running action
	/// and its dependent chain stay, and everything after them is destroyed. Returns the result of
	/// cancel, or true for an empty queue.
	/// </summary>
	public bool clear(bool clearOthersIfFirstIsntCancelled = true) {
		bool plzReplace = true;
		LinkedListNode<AbstractPersonAction> node = _actions.First;
		if (node != null) {
			plzReplace = node.Value.cancel ();
			if (plzReplace) {
				destroyActions ();
			} else {
				LinkedListNode<AbstractPersonAction> del = node.Next;
				while(del != null && del.Value.dependentOnPreviousAction) {
					del = del.Next;
				}

				while(del != null) {
					LinkedListNode<AbstractPersonAction> next = del;
					del = next.Next;
					next.Value.destroy ();
					_actions.Remove(next);
				}
			}
		}

		return plzReplace;
	}

	public void destroyActions() {
		for (LinkedListNode<AbstractPersonAction> x = _actions.First; x != null; x = x.Next) {
			x.Value.destroy();
		}
		_actions.Clear ();
	}

	public void update(float dt) {
		AbstractPersonAction action = currentAction ();
		if (action != null) {
			action.incrementTime (dt);
			// A finished action is destroyed and removed, and the following actions are started in
			// turn. Any action whose start fails is discarded, so the front is a started action or
			// the queue is empty.
			if (action.isFinished ()) {
				consume (action);
				action = currentAction ();
				while (action != null && !action.start ()) {
					consume (action);
					action = currentAction ();
				}
			}
		}

		if (_actions.Count == 0 && PersonActionManifestRefillRequest != null) {
			PersonActionManifestRefillRequest(this);
		}
	}

	/// <summary>
	/// Matches the exact runtime type, so subclasses of type are not counted.
	/// </summary>
	public bool containsActionsOfType(Type type) {
		foreach (AbstractPersonAction a in _actions) {
			if(a.GetType() == type) {
				return true;
			}
		}
		return false;
	}

	public bool containsNonCancellableActions() {
		foreach (AbstractPersonAction a in _actions) {
			if(!a.isCancellable) {
				return true;
			}
		}
		return false;
	}

	public AbstractPersonAction GetQueuedActionOfType(Type type) {
		foreach(AbstractPersonAction a in _actions) {
			if(a.GetType() == type) {
				return a;
			}
		}
		return null;
	}

	public int countQueuedActions() {
		return _actions.Count;
	}

	public string printQueuedActions() {
		string desc = string.Empty;
		
		foreach(var action in _actions) {
			desc += action;
			desc += " | ";
		}
		
		return desc;
	}

	public enum AppendBehavior {
		AppendToEnd,
		InsertAtFront,
		CancelCurrentAndInsertAtFront
	}
}
