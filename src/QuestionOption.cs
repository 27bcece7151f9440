/// <summary>
/// Pairs one option song with the answer state shown for that option.
/// </summary>
public class QuestionOption
{
    public SongDef songDef;
    public QuestionState state;

    public string name
    {
        get { return songDef?.name; }
    }

    public QuestionOption(SongDef songDef)
    {
        this.songDef = songDef;
    }
}
