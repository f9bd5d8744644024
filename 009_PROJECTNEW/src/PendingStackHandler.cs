/*
 * Holds deferred actions on a stack and runs them last-in-first-out under a lock, skipping null
 * entries.
 */
using System;
using System.Collections.Generic;

public class PendingStackHandler {
  public readonly object StackExecutionLock      = new();
  public Stack<Action>   PendingActionsOnStack = new();

  public void ExecuteActionsOnHold() {
    lock (StackExecutionLock) {
      while (PendingActionsOnStack.Count > 0) {
        PendingActionsOnStack.Pop()?.Invoke();
      }
    }
  }
}
