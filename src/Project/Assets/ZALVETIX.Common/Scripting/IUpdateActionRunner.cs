using System;

namespace ZALVETIX.Common.Scripting
{
    public interface IUpdateActionRunner
    {
        void AddUpdateAction(Action<float> updateAction);
    }
}
