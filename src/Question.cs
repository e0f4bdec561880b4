using System.Xml.Serialization;

/// <summary>
/// One question and its answers, as read from Resources/questions.xml.
/// </summary>
public class Question
{
    [XmlAttribute]
    public string Text;
    [XmlElement("Answer")]
    public QuestionAnswer[] Answers;
}

public class QuestionAnswer
{
    [XmlAttribute]
    public int Id;
    /// <summary>
    /// A to D, unique within its question.
    /// </summary>
    [XmlAttribute]
    public string Letter;
    [XmlAttribute]
    public string Text;
    [XmlAttribute]
    public bool IsCorrect;
}
