/*
 * State describes one named state: GameObjects to switch on and off on entry, and an optional
 * timed transition to another state by name. StateMachine holds an array of them, enters the
 * default state in Awake, and each Update runs the update callbacks, advances the current state's
 * timer and follows any due transition. Changes requested while a change or the update callbacks
 * are running are queued and applied afterwards, so exit and enter calls do not interleave.
 * Registering an enum maps its values to states by name, and callbacks receive enum indices, -1
 * for no state.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class State
{
    public string           m_name;
    public Enum             m_enumValue;
    /// <summary>
    /// Position of the value in the registered enum's GetValues order, or -1 before any enum is
    /// registered.
    /// </summary>
    public int              m_enumIndex = -1;

    [Header("On Enter")]
    public List<GameObject> m_activate;
    public List<GameObject> m_deactivate;

    [Header("Transition")]
    [SerializeField]
    private MinMaxRange     m_transitionAfterDuration = new MinMaxRange(0.0f, 0.0f);

    public string           m_nextState;
    private float           m_transitionTime;

    private float m_time;

    public string ShouldTransition()
    {
        // With a drawn time of 2.5, m_nextState is returned from the first Update where m_time
        // reaches 2.5, and every frame after that until OnEnter resets the timer.
        if (m_transitionTime > 0.0f && m_time >= m_transitionTime)
        {
            return m_nextState;
        }

        return null;
    }

    public void SetTransitionAfterDuration(float min, float max)
    {
        m_transitionAfterDuration = new MinMaxRange(min, max);
        // Redraws at once so the new range applies to the current stay; m_time is not reset.
        m_transitionTime = m_transitionAfterDuration.GetRandomFloat();
    }

    public void OnEnter()
    {
        m_time = 0.0f;
        m_transitionTime = m_transitionAfterDuration.GetRandomFloat();

        if (m_activate != null)
        {
            m_activate.ForEach(x =>
            {
                if (x)
                {
                    x.SetActive(true);
                }
            });
        }

        if (m_deactivate != null)
        {
            m_deactivate.ForEach(x =>
            {
                if (x)
                {
                    x.SetActive(false);
                }
            });
        }
    }

    public void OnExit()
    {
    }

    public void Update()
    {
        m_time += Time.deltaTime;
    }
    
    /// <summary>
    /// Lets a State be used as a condition, as EnterState and ExitState do with oldState.
    /// </summary>
    public static implicit operator bool(State exists)
    {
        return exists != null;
    }
}

public class StateMachine : MonoBehaviour
{
    [SerializeField]
    private string      m_defaultStateName;

    [SerializeField]
    private State[]     m_states;

    private bool        m_enumRegistered;
    private State       m_currentState;
    /// <summary>
    /// True while a state change or the update callbacks run; SetCurrentState then stores the
    /// request in m_stateQueued instead of applying it.
    /// </summary>
    private bool        m_shouldQueueStateChange;
    private State       m_stateQueued;
    
    private Action<int> m_onStateUpdate;
    private Action<int, int> m_onStateEnter;
    private Action<int, int> m_onStateExit;

    public State GetCurrentState()
    {
        return m_currentState;
    }

    public Enum GetCurrentStateEnum()
    {
        return m_currentState.m_enumValue;
    }

    public void SetCurrentState(Enum val, bool require = false)
    {
        State temp = GetStateByEnum(val);

        if (temp != null)
        {
            SetCurrentState(temp);
        }
        else if (require)
        {
            Debug.LogError("Tried to set invalid state name: " + val);            
        }
    }
    
    public void SetCurrentState(string name, bool require = false)
    {
        State temp = GetStateByName(name);

        if (temp != null)
        {
            SetCurrentState(temp);
        }
        else if (require)
        {
            Debug.LogError("Tried to set invalid state name: " + name);
        }
    }

    public void SetCurrentState(State state)
    {
        /// State changes that occur within callbacks to a state machine,
        /// such as "OnUpdate" should not be set's straight away as this can cause
        /// invalid states as "OnExit" and "OnEnter" may get called without the appropriate
        /// matching "OnUpdate" call. To prevent the automatic call occuring in the "OnUpdate" 
        /// function, assign the value to a queue and check for it in "Update"
        if (m_shouldQueueStateChange)
        {
            m_stateQueued = state;
            return;
        }
        
        m_shouldQueueStateChange = true;

        // Cleared first so only requests made during this exit and enter are seen afterwards; with
        // several requests the last one wins.
        m_stateQueued = null;
        State oldState = m_currentState;
        ExitState(oldState, state);
        m_currentState = state;
        EnterState(oldState, state);

        m_shouldQueueStateChange = false;

        // OnEnter can trigger SetCurrentState
        if (m_stateQueued != null)
        {
            // The recursive call runs a full exit and enter, with the state just entered as the
            // old state.
            SetCurrentState(m_stateQueued);
        }
    }

    public State GetStateByName(string name)
    {
        return Array.Find(m_states, x => { return x.m_name == name; });
    }

    public State GetStateByEnum(Enum val)
    {
        if (!m_enumRegistered)
        {
            Debug.LogWarning("An Enum hasn't been registered for this state machine.");
            return null;
        }

        return Array.Find(m_states, x => { return x.m_enumValue != null && x.m_enumValue.Equals(val);});
    }

    public void RegisterEnum<tEnum>()
    {
        Array values = Enum.GetValues(typeof(tEnum));

        for (int i = 0; i < values.Length; ++i)
        {
            Enum val = (Enum)values.GetValue(i);

            // States pair with enum values by name; a value without a state gets a new empty State
            // appended. For an enum {Idle, Run} with only an Idle state, Run is appended with
            // index 1.
            int index = Array.FindIndex(m_states, x => { return x.m_name == val.ToString();});

            if (index != -1)
            {
                m_states[index].m_enumValue = val;
                m_states[index].m_enumIndex = i;
            }
            else
            {
                Array.Resize(ref m_states, m_states.Length + 1);
                m_states[m_states.Length - 1] = new State();
                m_states[m_states.Length - 1].m_name = val.ToString();
                m_states[m_states.Length - 1].m_enumValue = val;
                m_states[m_states.Length - 1].m_enumIndex = i;
            }
        }

        m_enumRegistered = true;
    }

    public void RegisterEnumCallbacks(Action<int, int> onStateEnter, Action<int, int> onStateExit, Action<int> onStateUpdate)
    {
        m_onStateEnter += onStateEnter;
        m_onStateExit += onStateExit;
        m_onStateUpdate += onStateUpdate;
    }

    public void RegisterUpdateCallback(Action<int> onStateUpdate)
    {
        m_onStateUpdate += onStateUpdate;
    }

    public void RegisterEnterCallback(Action<int, int> onStateEnter)
    {
        m_onStateEnter += onStateEnter;
    }

    public void RegisterExitCallback(Action<int, int> onStateExit)
    {
        m_onStateExit += onStateExit;
    }

    // Use this for initialization
    protected void Awake()
    {
        // An empty name finds no state unless one is named empty, and then the machine starts with
        // no current state.
        if (m_defaultStateName != null)
        {
            SetCurrentState(m_defaultStateName);
        }
    }

    protected void Update ()
    {
        if (m_currentState != null && m_onStateUpdate != null)
        {
            // Set around the callbacks so any change they request is queued and applied at the end
            // of this Update.
            m_shouldQueueStateChange = true;
            m_onStateUpdate.Invoke(m_currentState.m_enumIndex);
            m_shouldQueueStateChange = false;
        }

        if (m_currentState != null)
        {
            m_currentState.Update();

            string transitionState = m_currentState.ShouldTransition();

            if (transitionState != null)
            {
                SetCurrentState(transitionState);
            }
        }

        if (m_stateQueued != null)
        {
            SetCurrentState(m_stateQueued);
        }
    }

    void EnterState(State oldState, State newState)
    {
        // OnEnter runs before the enter callbacks, so objects are already toggled when listeners
        // see the new index.
        newState.OnEnter();

        if (m_onStateEnter != null)
        {
            m_onStateEnter.Invoke(oldState ? oldState.m_enumIndex : -1, newState.m_enumIndex);
        }
    }

    void ExitState(State oldState, State newState)
    {
        if (oldState != null)
        {
            oldState.OnExit();
        }

        if (m_onStateExit != null)
        {
            // newState must not be null, as its m_enumIndex is read here and in EnterState.
            m_onStateExit.Invoke(oldState ? oldState.m_enumIndex : -1, newState.m_enumIndex);
        }
    }
}
