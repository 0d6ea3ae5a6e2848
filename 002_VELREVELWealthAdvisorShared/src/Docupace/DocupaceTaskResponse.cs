/*
 * Models a Docupace task query result as the task details plus a start position and a flag for
 * further records. Each detail supplies the fields that are copied into alert rows.
 */
namespace VELREVEL.WealthAdvisor.Shared.Docupace;

public class DocupaceTaskResponseDetail
{
    public int Id { get; set; }
    public int TaskId { get; set; }
    public string? TaskName { get; set; }
    public string? RequestType { get; set; }
    public DateTime SlaStartTime { get; set; }
    public string? LastName { get; set; }
    public string? AccountNumber { get; set; } 
    public DateTime CreatedOn { get; set; }
}

public class DocupaceTaskResponse
{
    public List<DocupaceTaskResponseDetail> tasks { get; set; } = new(); 
    public int startPosition { get; set; } = 0;
    public bool moreRecords { get; set; }
}
