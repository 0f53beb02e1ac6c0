// Stand-in for the ink runtime for Unity (Ink.Runtime): a thin wrapper that hands every call to the
// real ink runtime, the npm package inkjs, run by Jint. ink.js is loaded once per process.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jint;
using Jint.Native;

namespace Ink.Runtime
{
    static class InkJs
    {
        static Engine engine;

        const string Bridge = @"var __ink = {
  create: function (json) { return new inkjs.Story(json); },
  choices: function (s) { return s.currentChoices.map(function (c) { return c.text; }); },
  names: function (s) { return Array.from(s.variablesState._globalVariables.keys()); },
  get: function (s, n) { var v = s.variablesState.GetVariableWithName(n); return v === null ? null : [v.valueType, v.valueObject]; },
  set: function (s, n, v) { s.variablesState.$(n, v); },
  observe: function (s, cb) { s.variablesState.ObserveVariableChange(function (n, v) { cb(n, v); }); },
  text: function (o) { return o === null || o === undefined ? 'null' : o.toString(); }
};";

        internal static Engine Engine
        {
            get
            {
                if (engine == null)
                {
                    engine = new Engine();
                    engine.Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ink.js")));
                    engine.Execute(Bridge);
                }
                return engine;
            }
        }

        internal static JsValue Call(string function, params JsValue[] args) =>
            Engine.Invoke(Engine.Evaluate("__ink." + function), args);

        internal static JsValue Method(JsValue target, string method, params JsValue[] args) =>
            Engine.Invoke(target.AsObject().Get(method), target, args);
    }

    public class Object
    {
        internal readonly JsValue js;
        internal Object(JsValue js) { this.js = js; }
        public override string ToString() => InkJs.Call("text", js).AsString();
    }

    public class Choice : Object
    {
        internal Choice(string text, int index) : base(JsValue.Null) { this.text = text; this.index = index; }
        public string text { get; }
        public int index { get; }
    }

    public delegate void VariableChanged(string variableName, Object newValue);

    public class VariablesState : IEnumerable<string>
    {
        readonly JsValue story;

        internal VariablesState(JsValue story)
        {
            this.story = story;
            InkJs.Call("observe", story, JsValue.FromObject(InkJs.Engine, new Action<string, JsValue>((n, v) => variableChangedEvent?.Invoke(n, new Object(v)))));
        }

        public event VariableChanged variableChangedEvent;

        public object this[string variableName]
        {
            get
            {
                var typed = InkJs.Call("get", story, variableName);
                if (typed.IsNull()) return null;
                var value = typed.AsArray()[1].ToObject();
                // Only an ink int (value type 0) is turned back into int; an ink float comes out
                // as a double here, where the C# ink runtime returns a float.
                return typed.AsArray()[0].AsNumber() == 0 ? Convert.ToInt32(value) : value;
            }
            set => InkJs.Call("set", story, variableName, JsValue.FromObject(InkJs.Engine, value));
        }

        public Object GetVariableWithName(string name) =>
            new Object(InkJs.Method(story.AsObject().Get("variablesState"), "GetVariableWithName", name));

        public void SetGlobal(string variableName, Object value) =>
            InkJs.Method(story.AsObject().Get("variablesState"), "SetGlobal", variableName, value.js);

        public IEnumerator<string> GetEnumerator() =>
            InkJs.Call("names", story).AsArray().Select(v => v.AsString()).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Story : Object
    {
        public Story(string jsonString) : base(InkJs.Call("create", jsonString))
        {
            variablesState = new VariablesState(js);
        }

        public VariablesState variablesState { get; }
        public bool canContinue => js.AsObject().Get("canContinue").AsBoolean();
        public string Continue() => InkJs.Method(js, "Continue").AsString();

        public List<string> currentTags =>
            js.AsObject().Get("currentTags").AsArray().Select(t => t.AsString()).ToList();

        public List<Choice> currentChoices =>
            InkJs.Call("choices", js).AsArray().Select((t, i) => new Choice(t.AsString(), i)).ToList();

        public void ChooseChoiceIndex(int choiceIdx) => InkJs.Method(js, "ChooseChoiceIndex", choiceIdx);
    }
}
