// Stand-in for NodeCanvas (NodeCanvas.Framework, ParadoxNotion.Design): the tasks' base classes,
// the blackboard and the graph's calls that run a task, written from the tasks' own calls. The
// attributes are inspector markers and do nothing here.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace NodeCanvas.Framework
{
    public enum Status { Failure, Success, Running }

    public class Blackboard : Dictionary<string, object> { }

    public abstract class BBParameter
    {
        public string name;
        internal Blackboard blackboard;

        public bool isDefined => !string.IsNullOrEmpty(name);
    }

    // A named parameter reads and writes that blackboard variable; an unnamed one holds its own value.
    public class BBParameter<T> : BBParameter
    {
        private T own;

        public T value
        {
            get => isDefined && blackboard != null ? blackboard.TryGetValue(name, out var v) ? (T)v : default : own;
            set
            {
                if (isDefined && blackboard != null) blackboard[name] = value;
                else own = value;
            }
        }

        public bool isNoneOrNull => value is UnityEngine.Object o ? !o : value == null;

        public static implicit operator BBParameter<T>(T value) => new() { own = value };

        public override string ToString() => isDefined ? name : value?.ToString() ?? "None";
    }

    public abstract class Task
    {
        private bool initialized;
        private string initError;

        public Component agent { get; private set; }
        public string Summary => info;
        protected virtual string info => GetType().Name;
        protected virtual Type agentType => null;

        protected virtual string OnInit() => null;

        // Binds the agent and the task's parameters to the blackboard; OnInit runs on the first call.
        private protected bool Bind(Component target, Blackboard blackboard)
        {
            // When the target has no component of the agent type, agent is null here and the task
            // still runs; NodeCanvas fails the task instead.
            agent = agentType == null ? target : target.gameObject.GetComponent(agentType);
            foreach (var field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (typeof(BBParameter).IsAssignableFrom(field.FieldType))
                {
                    var parameter = (BBParameter)field.GetValue(this) ?? (BBParameter)Activator.CreateInstance(field.FieldType);
                    parameter.blackboard = blackboard;
                    field.SetValue(this, parameter);
                }

            if (!initialized)
            {
                initialized = true;
                initError = OnInit();
            }

            return initError == null;
        }
    }

    public abstract class ActionTask : Task
    {
        private Status status = Status.Success;

        protected virtual void OnExecute() { }
        protected virtual void OnUpdate() { }
        protected virtual void OnStop() { }
        protected virtual void OnPause() { }

        // One tick of the graph: OnExecute when the action starts, then OnUpdate while it runs.
        public Status Execute(Component agent, Blackboard blackboard)
        {
            if (!Bind(agent, blackboard)) return Status.Failure;
            if (status != Status.Running)
            {
                status = Status.Running;
                OnExecute();
            }

            if (status == Status.Running) OnUpdate();
            return status;
        }

        protected void EndAction(bool success)
        {
            if (status != Status.Running) return;
            status = success ? Status.Success : Status.Failure;
            OnStop();
        }
    }

    public abstract class ActionTask<T> : ActionTask where T : Component
    {
        public new T agent => (T)base.agent;
        protected override Type agentType => typeof(T);
    }

    public abstract class ConditionTask : Task
    {
        protected abstract bool OnCheck();
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }

        public bool Check(Component agent, Blackboard blackboard) => Bind(agent, blackboard) && OnCheck();
    }

    public abstract class ConditionTask<T> : ConditionTask where T : Component
    {
        public new T agent => (T)base.agent;
        protected override Type agentType => typeof(T);
    }

    public class BlackboardOnlyAttribute : Attribute { }
}

namespace ParadoxNotion.Design
{
    public class DescriptionAttribute : Attribute
    {
        public DescriptionAttribute(string description) { }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string title) { }
    }

    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string fieldName, int checkValue) { }
    }

    public class TagFieldAttribute : Attribute { }

    public class RequiredFieldAttribute : Attribute { }
}
