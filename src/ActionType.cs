/// <summary>
/// The action sent with the OnAction messages. Default comes first, so an unset field means Default.
/// State0/State1 are off/on, State2-State4 further states, InstantOn/InstantOff the same as State1/State0
/// without animation, Toggle flips and FastForward jumps to the end.
/// </summary>
public enum ActionType
{
	Default,
	Toggle,
	State0,
	State1,
	State2,
	State3,
	State4,
	InstantOn,
	InstantOff,
	FastForward
}
