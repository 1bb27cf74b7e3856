/*
 * Keeps undo and redo history; each Push supplies an action together with its undo action.
 */
using System;
using System.Collections.Concurrent;

namespace CariVu.Services
{
    public interface IClipboardService
    {
        void Push(Action action, Action undoAction);

        void Undo();

        void Redo();

        void Clear();
    }
}
