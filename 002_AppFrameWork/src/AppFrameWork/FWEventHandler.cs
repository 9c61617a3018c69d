/*
 * Base class for framework event callbacks. Every hook is virtual and does nothing, so a subclass
 * overrides only the events it cares about. OnDistributedBeforeRun is the only hook that returns a
 * value.
 */
namespace AppFrameWork
{
    public class FWEventHandler
    {
        public virtual void OnPropertiesLoaded()
        {
 
        }
        public virtual void OnAppStarted()
        {

        }
        public virtual void OnAppEnded()
        {

        }
        public virtual void OnRunStarted()
        {

        }
        public virtual void OnUserStopped()
        {

        }
        public virtual void OnTestStarted(string strTestTag)
        {
        }
        public virtual void OnTestConditionChanged()
        {
        }
        /// <summary>
        /// The base version returns true for every source, tag and condition, so only an override
        /// can give a different answer.
        /// </summary>
        public virtual bool OnDistributedBeforeRun(string Source, string TestTag, string TestCondition)
        {
            return true;
        }
        public virtual void OnRemoteRunEnded(string TestTag, string TestCondition)
        {

        }
        public virtual void OnStressTestConditionChanged()
        {

        }
        public virtual void OnStressConditonRunEnded()
        {

        }
        public virtual void OnRunEnded()
        {

        }
        public virtual void OnTestEnded(string strTestTag)
        {
        }
        public virtual void OnTestGroupChanged(string strTestGroup)
        {
        }
        public virtual void OnControlChanged(string strControlName)
        {
        }
        public virtual void OnCustomEvent(string EventName, object oObject)
        {

        }
        /// <summary>
        /// OnConnectionChange and OnConnectionChanged are separate no-op hooks. Overriding one has
        /// no effect on calls to the other.
        /// </summary>
        public virtual void OnConnectionChange(string tag,string connectionDescription)
        {

        }
        public virtual void OnConnectionChanged(string tag, string description)
        {

        }
    }
}
