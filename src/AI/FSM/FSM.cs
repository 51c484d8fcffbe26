/*
 * Runs one agent's finite-state machine as a MonoBehaviour. Start finds the Player object, caches
 * sibling components, builds the state graph (UseStu selects a variant with no route to
 * Attacking), enters the default state and then loads the distance and timing tunables from
 * GetAIConfig. Each frame Update runs the current state's Action then Reason and afterwards calls
 * chMotor.MoveForward. States change only through ChangeActiveState, which asks the current state
 * where a trigger leads and wraps the swap in ExitState and EnterState.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AI.FSM
{
    public class BaseFSM : MonoBehaviour
    {
        [HideInInspector] public CharacterStatus chStatus;
        public CharacterBuff ChBuff;
        [HideInInspector] public AnimationParameters animParams;
        public CharacterMotor chMotor;
        /// <summary>
        /// Registered states, at most one per stateId; created in Awake so Start can fill it.
        /// </summary>
        List<FSMState> allState;
        public Transform TargetPlayer;
        /// <summary>
        /// Shared target slot: triggers write the chosen border, part or resource here and states
        /// steer toward it.
        /// </summary>
        public Transform FocusTarget;

        /// <summary>
        /// RoundInner bounds the border rays and the LessResource check; RoundMiddle bounds part,
        /// resource and player sighting and retargeting.
        /// </summary>
        public float RoundInner = 12;
        public float RoundMiddle = 18;
        public float RoundOut = 25;

        public float HideDistance = 10;
        public float HideAngle = 20;

        /// <summary>
        /// AttackInterval is seconds between re-aims, AttackDistance the travel before MoveEnough
        /// fires, AttackPlayerDis how far ahead of the player the attack aims.
        /// </summary>
        public float AttackInterval = 2f;
        public float AttackDistance = 20;
        public float AttackPlayerDis = 5;

        public FSMStateID defaultStateId = FSMStateID.Patrolling;
        /// <summary>
        /// HitPointDir is written by SawBorderTrigger from which rays hit; SawPartsNum is the part
        /// count SawPartTrigger saw, used as EatPartState's baseline.
        /// </summary>
        public int HitPointDir = 0;
        public int SawPartsNum = 0;

        FSMState currentState;
        public FSMStateID currentSateId;
        FSMState defaultState;
        public bool UseStu;
        /// <summary>
        /// Must run after configfsm: if defaultStateId was never added, Find returns null and
        /// reading stateId throws.
        /// </summary>
        void InitDefaultState()
        {
            defaultState = allState.Find(p => p.stateId == defaultStateId);
            currentState = defaultState;
            currentSateId = currentState.stateId;
            currentState.EnterState(this);
            // Config values are read after EnterState, so the default state's EnterState still
            // sees the inspector values.
            RoundInner = Singleton<GetAIConfig>.Instance.GetConfig("RoundInner");
            RoundMiddle = Singleton<GetAIConfig>.Instance.GetConfig("RoundMiddle");
            RoundOut = Singleton<GetAIConfig>.Instance.GetConfig("RoundOut");
            HideDistance = Singleton<GetAIConfig>.Instance.GetConfig("HideDistance");
            HideAngle = Singleton<GetAIConfig>.Instance.GetConfig("HideAngle");
            AttackInterval = Singleton<GetAIConfig>.Instance.GetConfig("AttackInterval");
            AttackDistance = Singleton<GetAIConfig>.Instance.GetConfig("AttackDistance");
            AttackPlayerDis = Singleton<GetAIConfig>.Instance.GetConfig("AttackPlayerDis");
        }

        public void Awake()
        {
            allState = new List<FSMState>();
        }

        public void Start()
        {
            // Needs a GameObject named exactly "Player"; otherwise Find returns null and
            // .transform throws.
            TargetPlayer = GameObject.Find("Player").transform;
            ChBuff = GetComponent<CharacterBuff>();
            chStatus = GetComponent<CharacterStatus>();
            chMotor = GetComponent<CharacterMotor>();
            if (UseStu)
                configfsmStu();
            else
                configfsm();
            InitDefaultState();
        }

        public void Update()
        {
            // Action runs before Reason, so a switch made in Reason first acts on the next frame.
            if (currentState != null)
            {
                currentState.Action(this);
                currentState.Reason(this);
            }
            chMotor.MoveForward();
        }

        /// <summary>
        /// Duplicates by stateId are ignored, so the first state added for an id is kept.
        /// </summary>
        public void AddState(FSMState state)
        {
            if (!allState.Exists(p => p.stateId == state.stateId))
            {
                allState.Add(state);
            }
        }

        public void DeleteState(FSMState state)
        {
            // Remove matches the instance itself, so another object with the same stateId removes
            // nothing.
            if (allState.Exists(p => p.stateId == state.stateId))
            {
                allState.Remove(state);
            }
        }

        public void ChangeActiveState(FSMTriggerID triggerId)
        {
            if (currentState == null) return;
            // None means this state has no edge for the trigger, and nothing changes.
            FSMStateID staetId = currentState.GetOutPutState(triggerId);
            if (staetId == FSMStateID.None) return;
            // The old state exits before the new one is looked up; an id that was never added
            // makes Find return null and the next line throws.
            currentState.ExitState(this);

            if (staetId == FSMStateID.Default)
                currentState = defaultState;
            else
                currentState = allState.Find(p => p.stateId == staetId);
            currentSateId = currentState.stateId;
            currentState.EnterState(this);
        }

        /// <summary>
        /// From patrol, border leads to Hide, parts to EatPart, player to Attacking and resources
        /// to EatResource; eating and attacking fall back to Patrolling on LessPart, LessResource
        /// or MoveEnough, and Hide returns on FarEnough.
        /// </summary>
        public virtual void configfsm()
        {
            PatrollingState wanderState = new PatrollingState();
            wanderState.AddTrigger(FSMTriggerID.SawBorder, FSMStateID.Hide);
            wanderState.AddTrigger(FSMTriggerID.SawPart, FSMStateID.EatPart);
            wanderState.AddTrigger(FSMTriggerID.SawPlayer, FSMStateID.Attacking);
            wanderState.AddTrigger(FSMTriggerID.SawResource, FSMStateID.EatResource);

            EatPartState eatPartState = new EatPartState();
            eatPartState.AddTrigger(FSMTriggerID.SawBorder, FSMStateID.Hide);
            eatPartState.AddTrigger(FSMTriggerID.LessPart, FSMStateID.Patrolling);

            EatResourceState eatResourceState = new EatResourceState();
            eatResourceState.AddTrigger(FSMTriggerID.SawBorder, FSMStateID.Hide);
            eatResourceState.AddTrigger(FSMTriggerID.SawPart, FSMStateID.EatPart);
            eatResourceState.AddTrigger(FSMTriggerID.LessResource, FSMStateID.Patrolling);

            AttackingState attackingState = new AttackingState();
            attackingState.AddTrigger(FSMTriggerID.SawBorder, FSMStateID.Hide);
            attackingState.AddTrigger(FSMTriggerID.SawPart, FSMStateID.EatPart);
            attackingState.AddTrigger(FSMTriggerID.MoveEnough, FSMStateID.Patrolling);

            HideState hideState = new HideState();
            hideState.AddTrigger(FSMTriggerID.FarEnough, FSMStateID.Patrolling);

            AddState(wanderState);
            AddState(eatPartState);
            AddState(eatResourceState);
            AddState(attackingState);
            AddState(hideState);
        }

        /// <summary>
        /// Same states as configfsm, but patrol reacts only to parts and resources, nothing leads
        /// to Attacking, and only EatPart still reacts to SawBorder.
        /// </summary>
        public virtual void configfsmStu()
        {
            PatrollingState wanderState = new PatrollingState();
            wanderState.AddTrigger(FSMTriggerID.SawPart, FSMStateID.EatPart);
            wanderState.AddTrigger(FSMTriggerID.SawResource, FSMStateID.EatResource);

            EatPartState eatPartState = new EatPartState();
            eatPartState.AddTrigger(FSMTriggerID.SawBorder, FSMStateID.Hide);
            eatPartState.AddTrigger(FSMTriggerID.LessPart, FSMStateID.Patrolling);

            EatResourceState eatResourceState = new EatResourceState();
            eatResourceState.AddTrigger(FSMTriggerID.SawPart, FSMStateID.EatPart);
            eatResourceState.AddTrigger(FSMTriggerID.LessResource, FSMStateID.Patrolling);

            AttackingState attackingState = new AttackingState();
            attackingState.AddTrigger(FSMTriggerID.SawPart, FSMStateID.EatPart);
            attackingState.AddTrigger(FSMTriggerID.MoveEnough, FSMStateID.Patrolling);

            HideState hideState = new HideState();
            hideState.AddTrigger(FSMTriggerID.FarEnough, FSMStateID.Patrolling);

            AddState(wanderState);
            AddState(eatPartState);
            AddState(eatResourceState);
            AddState(attackingState);
            AddState(hideState);
        }
        
        /// <summary>
        /// Toggling enabled starts or stops Unity calling Update, which pauses the whole machine
        /// including MoveForward.
        /// </summary>
        public void StartFSM()
        {
            enabled = true;
        }

        public void Stop()
        {
            enabled = false;
        }
    }


    /// <summary>
    /// Serializable set of animation state names with default values.
    /// </summary>
    [System.Serializable]
    public class AnimationParameters
    {
        public string Idle = "idle";
        public string Dead = "dead";
        public string Run = "run";
        public string FightIdle = "fightIdle";
        public string Attack = "attack";
        public string Walk = "walk";
    }
}
