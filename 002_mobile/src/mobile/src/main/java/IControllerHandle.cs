/*
 * Gives access to controllers by valid index, raises status events, reports left-hand mode, and
 * sets or reads string values by type.
 */
using System;

namespace GALBENIX {
    public interface IControllerHandle {
        event EventHandler ControllerStatusEventHandler;
        int[] GetValidIndices();
        IController GetControllerByIndex(int index);
        bool IsLeftHandMode();
        int SetValue(string type, string value);
        int GetValue(string type, ref string value, int size);
    }
}
