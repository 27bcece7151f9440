/*
 * Tracks one mission's run: its type, level progress against a maximum, state, current question
 * and recent answer ids.
 */
using System.Collections.Generic;
using Mmo;

public class Mission
{
	readonly List<int> _historyAnswerIds = new List<int>();
	Question _question;
	public MissionType type;
	public int level;
	public int bestLevel;
	public int maxLevel;
	public MissionState state;

	public string titleText
	{
		get
		{
			return type.ToString();
		}
	}

	public float progressValue
	{
		get
		{
			// Level 3 of 12 gives 0.25; a zero maxLevel yields 0 instead of dividing by zero.
			return maxLevel != 0 ? (float)(1.0 * level / maxLevel) : 0;
		}
	}

	public bool over
	{
		get { return type == MissionType.Death && state != MissionState.Ongoing; }
	}

	public int questionYesCount
	{
		// The current level counts only when the question's state is Yes; otherwise, including a
		// null question, level 5 reports 4.
		get { return question?.state == QuestionState.Yes ? level : level - 1; }
	}


	public ICollection<int> historyAnswerIds
	{
		get { return _historyAnswerIds; }
	}

	public Question question
	{
		get { return _question; }
		set { _question = value; }
	}

	public bool IsValidQuestion
	{
		get { return question != null && question.IsValidQuestion; }
	}

	public void AddHistoryAnswerId(int answerId)
	{
		_historyAnswerIds.Add(answerId);

		// The eleventh add drops the oldest id, keeping the last ten.
		int overSize = _historyAnswerIds.Count - 10;
		if (overSize > 0)
		{
			_historyAnswerIds.RemoveRange(0, overSize);
		}
	}

	public void setHistoryAnswerIds(int[] values)
	{
		_historyAnswerIds.Clear();
		CollectionUtils.AddAll(_historyAnswerIds, values);
	}


	public override string ToString()
	{
		return ObjectUtils.ToStringReflection(this);
	}
}
