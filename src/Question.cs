/*
 * Represents one quiz question: the answer song, the option songs with a state for each option,
 * and the question's own answered state. Setting optionSongs rebuilds options, and the id
 * properties give the plain ints that PlayerManager saves.
 */
using System;
using Mmo;

public class Question
{
    public QuestionState state;
    public QuestionOption[] options { get; set; }
    public SongDef answerSong;
    private SongDef[] _optionSongs;

    public int answerSongId
    {
        // 0 stands for no answer song, which matches the check in PlayerManager's loader.
        get { return answerSong?.id ?? 0; }
    }

    public bool IsValidQuestion
    {
        get
        {
            if (answerSong == null)
            {
                return false;
            }

            // Exactly four options are required, the count that MissionManager draws.
            if (options == null || options.Length != 4)
            {
                return false;
            }

            foreach (var option in options)
            {
                if (option == null)
                {
                    return false;
                }

                if (option.songDef == null)
                {
                    return false;
                }
            }

            return true;
        }
    }

    public int[] optionSongIds
    {
        get
        {
            if(options == null)
            {
                return null;
            }

            // Ids follow option order, so a reload rebuilds the options in the same shuffled
            // order.
            var songIds = new int[options.Length];
            for (int i = 0; i < songIds.Length; i++)
            {
                songIds[i] = options[i].songDef.id;
            }

            return songIds;
        }
    }

    public SongDef[] optionSongs
    {
        get { return _optionSongs; }
        set
        {
            _optionSongs = value;
            // Assigning null keeps the old options array. Each newly built option starts with the
            // default QuestionState.
            if (_optionSongs != null)
            {
                var options = new QuestionOption[_optionSongs.Length];
                for (int i = 0; i < options.Length; i++)
                {
                    options[i] = new QuestionOption(_optionSongs[i]);
                }

                this.options = options;
            }
        }
    }

    public bool isAnswerCorrect
    {
        get { return state == QuestionState.Yes; }
    }

    public int GetRightAnswerIndex()
    {
        // Uses Array.IndexOf on the option songs, which gives -1 when the answer is not among
        // them, so no selection matches.
        return Array.IndexOf(optionSongs, answerSong);
    }

    public void SetOptionState(int optionIndex, QuestionState state)
    {
        // There is no bounds check, so an index outside options throws IndexOutOfRangeException.
        var option = options[optionIndex];
        option.state = state;
    }

    public override string ToString()
    {
        return ObjectUtils.ToStringReflection(this);
    }
}
