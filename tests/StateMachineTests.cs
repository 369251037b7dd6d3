/*
 * Checks the state machine against a two-state setup built in the constructor, where Idle
 * activates one object, deactivates another and moves to Run after one second. States are written
 * into the component's fields through Set. The Phase enum is registered so that states map to enum
 * indices. Enter, exit and update callbacks append to a shared log that each test reads.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StateMachineTests : World
{
    enum Phase
    {
        Idle,
        Run,
        Done
    }

    readonly List<string> m_log = new List<string>();
    StateMachine m_machine;
    GameObject m_shown;
    GameObject m_hidden;

    public StateMachineTests()
    {
        m_shown = new GameObject("Shown");
        m_shown.SetActive(false);
        m_hidden = new GameObject("Hidden");
        State idle = new State { m_name = "Idle", m_nextState = "Run", m_activate = new List<GameObject> { m_shown }, m_deactivate = new List<GameObject> { m_hidden } };
        // With both bounds at 1, the test expects the change to come between 0.5 s and 1.1 s.
        idle.SetTransitionAfterDuration(1f, 1f);

        GameObject go = Make("Machine", typeof(StateMachine));
        m_machine = go.GetComponent<StateMachine>();
        m_machine.Set("m_states", new[] { idle, new State { m_name = "Run" } }).Set("m_defaultStateName", "Idle");
        // Registration happens before activation, so entering the default state already reports
        // enum indices to the callbacks, with -1 for no previous state.
        m_machine.RegisterEnum<Phase>();
        m_machine.RegisterEnumCallbacks((from, to) => m_log.Add("enter " + from + ">" + to), (from, to) => m_log.Add("exit " + from + ">" + to), state => m_log.Add("update " + state));
        go.SetActive(true);
    }

    [Fact]
    public void EntersDefaultStateAndTransitionsAfterItsDuration()
    {
        Assert.Equal(Phase.Idle, m_machine.GetCurrentStateEnum());
        Assert.True(m_shown.activeSelf);
        Assert.False(m_hidden.activeSelf);
        // Entering the default state logs exit before enter, both from -1.
        Assert.Equal(new[] { "exit -1>0", "enter -1>0" }, m_log);

        Engine.Frame(0.5f);
        Assert.Equal("Idle", m_machine.GetCurrentState().m_name);
        Engine.Frame(0.6f);
        Assert.Equal(Phase.Run, m_machine.GetCurrentStateEnum());
        // GetRange skips the two startup entries; two update frames pass before the transition at
        // 1.1 s.
        Assert.Equal(new[] { "update 0", "update 0", "exit 0>1", "enter 0>1" }, m_log.GetRange(2, 4));
    }

    [Fact]
    public void ChangesMadeInsideCallbacksAreQueued()
    {
        m_machine.RegisterUpdateCallback(state => m_machine.SetCurrentState(Phase.Done));
        m_log.Clear();
        Engine.Frame(0.1f);
        // The change waits until the update callbacks have all run.
        Assert.Equal(new[] { "update 0", "exit 0>2", "enter 0>2" }, m_log);
        Assert.Equal(Phase.Done, m_machine.GetCurrentStateEnum());
        // Done is not in m_states, so a lookup by name that finds it with index 2 shows that
        // registering the enum made a state for it.
        Assert.Equal(2, m_machine.GetStateByName("Done").m_enumIndex);
    }

    [Fact]
    public void UnknownStatesAreIgnored()
    {
        m_machine.SetCurrentState("Missing", true);
        // A name outside the list and a value from an unrelated enum both leave the machine in
        // Idle.
        m_machine.SetCurrentState((Gender.MALE), false);
        Assert.Equal(Phase.Idle, m_machine.GetCurrentStateEnum());

        StateMachine unregistered = new GameObject("Other", typeof(StateMachine)).GetComponent<StateMachine>();
        // A machine with no registered enum returns null for an enum lookup.
        Assert.Null(unregistered.GetStateByEnum(Phase.Run));
    }
}
