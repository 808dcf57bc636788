// Stand-in for PlayMaker's runtime (HutongGames.PlayMaker and the global PlayMakerFSM), written for this project's
// callers. An FSM runs its states the way PlayMaker does: when it starts, each action's null Fsm* fields become
// "None" variables and null owner fields mean the owner (as PlayMaker's saved data has them), then each action
// wakes; entering a state calls OnEnter of its actions, and each frame OnUpdate of those not finished. An event sent
// to an FSM (recorded in Fsm.EventLog) follows the active state's transition for it, and a state whose actions have
// all finished sends FINISHED; the transitions are scene data that the host declares. An FSM whose object is
// disabled starts over from its start state, the first, when it is enabled again.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    #region Attributes
    public enum ActionCategory { Animation, Audio, StateMachine }

    public enum UIHint { FsmObject, Tag }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public ActionCategoryAttribute(string category) { }
        public ActionCategoryAttribute(ActionCategory category) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RequiredFieldAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UIHintAttribute : Attribute
    {
        public UIHintAttribute(UIHint hint) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class CheckForComponentAttribute : Attribute
    {
        public CheckForComponentAttribute(Type type) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ArrayEditorAttribute : Attribute
    {
        public ArrayEditorAttribute(Type type) { }
    }
    #endregion

    #region Variables
    [Serializable]
    public abstract class NamedVariable
    {
        public string Name = string.Empty;
        public bool IsNone;
    }

    [Serializable]
    public class FsmInt : NamedVariable
    {
        public int Value;
        public static implicit operator FsmInt(int value) { return new FsmInt { Value = value }; }
    }

    [Serializable]
    public class FsmFloat : NamedVariable
    {
        public float Value;
        public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
    }

    [Serializable]
    public class FsmBool : NamedVariable
    {
        public bool Value;
        public static implicit operator FsmBool(bool value) { return new FsmBool { Value = value }; }
    }

    [Serializable]
    public class FsmString : NamedVariable
    {
        public string Value = string.Empty;
        public static implicit operator FsmString(string value) { return new FsmString { Value = value }; }
    }

    [Serializable]
    public class FsmVector3 : NamedVariable
    {
        public Vector3 Value;
        public static implicit operator FsmVector3(Vector3 value) { return new FsmVector3 { Value = value }; }
    }

    [Serializable]
    public class FsmGameObject : NamedVariable
    {
        public GameObject Value;
        public static implicit operator FsmGameObject(GameObject value) { return new FsmGameObject { Value = value }; }
    }

    [Serializable]
    public class FsmObject : NamedVariable
    {
        public UnityEngine.Object Value;
    }

    [Serializable]
    public class FsmArray : NamedVariable
    {
        public object[] Values = new object[0];
    }

    [Serializable]
    public class FsmEvent
    {
        public string Name;
        public FsmEvent(string name) { Name = name; }
    }

    public enum OwnerDefaultOption { UseOwner, SpecifyGameObject }

    [Serializable]
    public class FsmOwnerDefault
    {
        public OwnerDefaultOption OwnerOption;
        public FsmGameObject GameObject = new FsmGameObject();
    }

    [Serializable]
    public class FsmVariables
    {
        private static FsmVariables globals = new FsmVariables();

        static FsmVariables() { EngineHost.Resetting += () => globals = new FsmVariables(); }

        public List<NamedVariable> Variables = new List<NamedVariable>();

        /// <summary>The global variables, as the host declares them in PlayMaker's globals asset.</summary>
        public static FsmVariables GlobalVariables { get { return globals; } }

        /// <summary>Stand-in only: the host declares a variable, as the FSM's saved data does.</summary>
        public T Add<T>(string name, T variable) where T : NamedVariable
        {
            variable.Name = name;
            Variables.Add(variable);
            return variable;
        }

        private T Get<T>(string name) where T : NamedVariable { return Variables.OfType<T>().FirstOrDefault(v => v.Name == name); }

        public FsmBool GetFsmBool(string name) { return Get<FsmBool>(name); }
        public FsmGameObject GetFsmGameObject(string name) { return Get<FsmGameObject>(name); }
    }

    public static class FsmTime
    {
        public static float RealtimeSinceStartup { get { return UnityEngine.Time.realtimeSinceStartup; } }
    }
    #endregion

    #region Machine
    [Serializable]
    public abstract class FsmStateAction
    {
        public Fsm Fsm { get; internal set; }
        public bool Finished { get; internal set; }

        public virtual void Reset() { }
        public virtual void Awake() { }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }

        public void Finish() { Finished = true; }
    }

    [Serializable]
    public class FsmTransition
    {
        public string EventName;
        public string ToState;
    }

    [Serializable]
    public class FsmState
    {
        public string Name;
        public List<FsmStateAction> Actions = new List<FsmStateAction>();
        public List<FsmTransition> Transitions = new List<FsmTransition>();

        /// <summary>Stand-in only: declares the state's transition on the event, as the FSM asset holds it.</summary>
        public FsmState AddTransition(string eventName, string toState)
        {
            Transitions.Add(new FsmTransition { EventName = eventName, ToState = toState });
            return this;
        }
    }

    [Serializable]
    public class Fsm
    {
        public List<FsmState> States = new List<FsmState>();
        public FsmVariables Variables = new FsmVariables();

        /// <summary>Stand-in only: the events this FSM was sent, in order; its transitions would follow them.</summary>
        [NonSerialized] public List<string> EventLog = new List<string>();

        [NonSerialized] private PlayMakerFSM owner;
        [NonSerialized] private FsmState activeState;
        [NonSerialized] private bool finishedSent;

        public GameObject GameObject { get { return owner.gameObject; } }
        public string ActiveStateName { get { return activeState == null ? string.Empty : activeState.Name; } }
        internal bool Started { get { return owner != null; } }

        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent == null) return;
            EventLog.Add(fsmEvent.Name);
            Follow(fsmEvent.Name);
        }

        /// <summary>Enters the state that the active state's transition on the event leads to, if it has one.</summary>
        private void Follow(string eventName)
        {
            var transition = activeState?.Transitions.FirstOrDefault(t => t.EventName == eventName);
            if (transition != null) Enter(States.First(s => s.Name == transition.ToState));
        }

        /// <summary>Sends FINISHED once the actions of the state, still active, have all finished.</summary>
        private void CheckFinished(FsmState state)
        {
            if (activeState != state || finishedSent || !state.Actions.All(a => a.Finished)) return;
            finishedSent = true;
            Follow("FINISHED");
        }

        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            return ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner ? GameObject : ownerDefault.GameObject.Value;
        }

        /// <summary>Wakes every action, then enters the named state, or the first one.</summary>
        internal void Start(PlayMakerFSM fsmOwner, string stateName = null)
        {
            owner = fsmOwner;
            foreach (var action in States.SelectMany(s => s.Actions)) Init(action);
            var first = stateName == null ? States.FirstOrDefault() : States.First(s => s.Name == stateName);
            if (first != null) Enter(first);
        }

        /// <summary>Leaves the active state, so that the FSM starts over when enabled again.</summary>
        internal void Stop() { activeState = null; }

        internal void Restart()
        {
            if (activeState == null && States.Count > 0) Enter(States[0]);
        }

        /// <summary>Fills the fields PlayMaker's saved data never leaves null, then wakes the action.</summary>
        internal void Init(FsmStateAction action)
        {
            action.Fsm = this;
            for (var type = action.GetType(); type != typeof(FsmStateAction); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (field.GetValue(action) != null) continue;
                    if (typeof(NamedVariable).IsAssignableFrom(field.FieldType))
                    {
                        var none = (NamedVariable)Activator.CreateInstance(field.FieldType);
                        none.IsNone = true;
                        field.SetValue(action, none);
                    }
                    else if (field.FieldType == typeof(FsmOwnerDefault))
                        field.SetValue(action, new FsmOwnerDefault());
                }
            action.Awake();
        }

        /// <summary>Calls OnEnter of the state's actions until one of them leaves it.</summary>
        internal void Enter(FsmState state)
        {
            activeState = state;
            finishedSent = false;
            foreach (var action in state.Actions)
            {
                if (activeState != state) return;
                action.Finished = false;
                action.OnEnter();
            }
            CheckFinished(state);
        }

        internal void Update()
        {
            var state = activeState;
            if (state == null) return;
            foreach (var action in state.Actions)
                if (!action.Finished && activeState == state) action.OnUpdate();
            CheckFinished(state);
        }
    }
    #endregion
}

public class PlayMakerFSM : MonoBehaviour
{
    [SerializeField] private Fsm fsm = new Fsm();

    public Fsm Fsm { get { return fsm; } }
    public FsmVariables FsmVariables { get { return fsm.Variables; } }
    public string ActiveStateName { get { return fsm.ActiveStateName; } }

    public void SendEvent(string eventName) { fsm.Event(new FsmEvent(eventName)); }

    /// <summary>Sends the event to every live FSM.</summary>
    public static void BroadcastEvent(string fsmEventName)
    {
        foreach (var machine in EngineHost.Live<PlayMakerFSM>())
            if (machine.enabled) machine.SendEvent(fsmEventName);
    }

    /// <summary>Stand-in only: adds a state and its actions, as the FSM asset holds them. The first is the start state.</summary>
    public FsmState AddState(string name, params FsmStateAction[] actions)
    {
        var state = new FsmState { Name = name, Actions = actions.ToList() };
        fsm.States.Add(state);
        if (fsm.Started)
            foreach (var action in actions) fsm.Init(action);
        return state;
    }

    /// <summary>Stand-in only: enters a state, as a transition of the FSM asset would.</summary>
    public void SetState(string name)
    {
        if (!fsm.Started) fsm.Start(this, name);
        else fsm.Enter(fsm.States.First(s => s.Name == name));
    }

    private void Start()
    {
        if (!fsm.Started) fsm.Start(this);
    }

    private void OnEnable()
    {
        if (fsm.Started) fsm.Restart();
    }

    private void OnDisable() { fsm.Stop(); }

    private void Update() { fsm.Update(); }
}

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>PlayMaker's tooltip, placed where the actions find it before UnityEngine's: scripts outside the
    /// actions that import both namespaces then get Unity's without ambiguity.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string text) { }
    }
}
