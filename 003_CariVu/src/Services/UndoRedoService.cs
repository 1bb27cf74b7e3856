using System;
using System.Collections.Generic;
using CariVu.Utilities;

namespace CariVu.Services
{
	/// <summary>
	/// Service for allowing an implementer of IReversableAction to undo and redo a sequence of actions.
	/// </summary>
	internal class UndoRedoService : IClipboardService
	{
		private readonly Stack<IReversableAction> _redoStack;
		private readonly Stack<IReversableAction> _undoStack;

		/// <summary>
		/// Initializes a new instance of the <see cref="UndoRedoService"/> class.
		/// </summary>
		public UndoRedoService()
		{
			_undoStack = new Stack<IReversableAction>();
			_redoStack = new Stack<IReversableAction>();
		}

		/// <summary>
		/// Pushes a new action and undo action
		/// </summary>
		/// <param name="action">Perform the action</param>
		/// <param name="undoAction">Undo the action</param>
		public void Push(Action action, Action undoAction)
		{
			// A new action drops the redo history, since those undone actions no longer follow the
			// current state.
			_redoStack.Clear();
			// Only the action is stored here and it is not run; the caller must perform it first.
			var wrapper = new SymmetricalReversableAction(action, undoAction);

			_undoStack.Push(wrapper);
		}

		/// <summary>
		/// Undoes the last available action
		/// </summary>
		public void Undo()
		{
			// Undo on an empty history does nothing.
			if (_undoStack.Count == 0)
				return;

			var instance = _undoStack.Pop();
			// The reversed action moves to the redo stack, so Undo then Redo returns to the same
			// state.
			instance.Reverse();

			_redoStack.Push(instance);
		}

		/// <summary>
		/// Re-does the most recently undone action
		/// </summary>
		public void Redo()
		{
			if (_redoStack.Count == 0)
				return;

			var instance = _redoStack.Pop();
			instance.Invoke();
			_undoStack.Push(instance);
		}

		/// <summary>
		/// Clears all available undo/redo actions
		/// </summary>
		public void Clear()
		{
			_undoStack.Clear();
			_redoStack.Clear();
		}
	}
}
