/// <summary>
/// 一条导入的新闻：NewsToData 写入和读出的字段
/// </summary>
public class NewsInfo
{
    /// <summary>
    /// Each property below is a bare get and set over its own field with no checks, so Id starts at
    /// 0 and every string at null until assigned.
    /// </summary>
    private int Id1;

    public int Id
    {
        set { Id1 = value; }
        get { return Id1; }
    }

    private string Title1;

    public string Title
    {
        set { Title1 = value; }
        get { return Title1; }
    }

    private string Date1;

    /// <summary>
    /// Date and Addtime are plain strings; the import example stores the day part of Addtime in
    /// Date.
    /// </summary>
    public string Date
    {
        set { Date1 = value; }
        get { return Date1; }
    }

    private string Addtime1;

    public string Addtime
    {
        set { Addtime1 = value; }
        get { return Addtime1; }
    }

    private string Author1;

    public string Author
    {
        set { Author1 = value; }
        get { return Author1; }
    }

    private string Sourse1;

    public string Sourse
    {
        set { Sourse1 = value; }
        get { return Sourse1; }
    }

    private string Contents1;

    public string Contents
    {
        set { Contents1 = value; }
        get { return Contents1; }
    }

    private string Type1;

    public string Type
    {
        set { Type1 = value; }
        get { return Type1; }
    }

    /// <summary>
    /// The import example adds its second item twice with the same Sitetitle.
    /// </summary>
    private string Sitetitle1;

    public string Sitetitle
    {
        set { Sitetitle1 = value; }
        get { return Sitetitle1; }
    }

    public NewsInfo()
    {
    }
}
