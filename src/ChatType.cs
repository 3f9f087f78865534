/// <summary>
/// Subjects of a talk between two cats; TalkBehaviour shows the matching bubble.
/// </summary>
public enum ChatType
{
	SameSubject,
	AskAndAnswer,
	Game,
	Sport,
	LuckyNumber
}
