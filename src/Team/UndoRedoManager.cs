using System;
using System.Collections.Generic;

namespace Team
{
	/// <summary>
	/// Undo/redo history of ICommand objects for the team-select and half-time editors; raises
	/// CanUndoChange/CanRedoChange when the availability of either side changes.
	/// </summary>
	public class UndoRedoManager
	{
		private Stack<ICommand> _undo = new Stack<ICommand>();
		private Stack<ICommand> _redo = new Stack<ICommand>();

		public event EventHandler CanUndoChange;
		public event EventHandler CanRedoChange;

		public bool CanUndo
		{
			get { return _undo.Count > 0; }
		}

		public bool CanRedo
		{
			get { return _redo.Count > 0; }
		}

		/// <summary>Runs the command and records it; a new command clears the redo side.</summary>
		public void Do(ICommand command)
		{
			command.Do();
			Push(_undo, command, CanUndoChange);
			Clear(_redo, CanRedoChange);
		}

		public void Undo()
		{
			ICommand command = Pop(_undo, CanUndoChange);
			command.Undo();
			Push(_redo, command, CanRedoChange);
		}

		public void Redo()
		{
			ICommand command = Pop(_redo, CanRedoChange);
			command.Redo();
			Push(_undo, command, CanUndoChange);
		}

		private void Push(Stack<ICommand> stack, ICommand command, EventHandler changed)
		{
			stack.Push(command);
			if (stack.Count == 1 && changed != null)
			{
				changed(this, EventArgs.Empty);
			}
		}

		private ICommand Pop(Stack<ICommand> stack, EventHandler changed)
		{
			ICommand command = stack.Pop();
			if (stack.Count == 0 && changed != null)
			{
				changed(this, EventArgs.Empty);
			}
			return command;
		}

		private void Clear(Stack<ICommand> stack, EventHandler changed)
		{
			if (stack.Count == 0)
			{
				return;
			}
			stack.Clear();
			if (changed != null)
			{
				changed(this, EventArgs.Empty);
			}
		}
	}
}
