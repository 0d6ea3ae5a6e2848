/*
 * Wraps a TicketDto in a view model for the workflow ticket pages, copying its fields once through
 * the constructor into init-only properties. Equality and hashing use Id alone, so two models with
 * the same Id match in comparisons, sets and dictionary keys even when their other fields differ.
 */
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Alerts.Zenvevel
{
    public class WorkflowTicketModel
    {
        public WorkflowTicketModel()
        {
        }

        /// <summary>
        /// A null ticketDto throws on the first property read.
        /// </summary>
        public WorkflowTicketModel(TicketDto ticketDto)
        {
            Id                  = ticketDto.Id;
            Workgroup           = ticketDto.Workgroup;
            TicketType          = ticketDto.TicketType;
            // Opened becomes a DateTime when the text parses under the current culture; otherwise
            // the original string is kept, so consumers must handle both types.
            Opened              = DateTime.TryParse(ticketDto.Opened, out var opened) ? opened : ticketDto.Opened;
            Closed              = ticketDto.Closed;
            Priority            = ticketDto.Priority;
            Details             = ticketDto.Details;
            Phone               = ticketDto.Phone;
            Ext                 = ticketDto.Ext;
            Email               = ticketDto.Email;
            Notes               = ticketDto.Notes;
            Documents           = ticketDto.Documents;
            WorkgroupDto        = ticketDto.WorkgroupDto;
            TicketTypeDto       = ticketDto.TicketTypeDto;
            CustodianAccountDto = ticketDto.CustodianAccountDto;
        }

        public int     Id          { get; init; }
        public string  Workgroup   { get; init; }
        public string  TicketType  { get; init; }
        public object  Opened      { get; init; }
        public object  Closed      { get; init; }
        public string  Priority    { get; init; }
        public string  Details     { get; init; }
        public string  Phone       { get; init; }
        public string  Ext         { get; init; }
        public string  Email       { get; init; }
        /// <summary>
        /// These null-safe checks are true only for a list with at least one item, so a null list
        /// copied from the DTO and an empty one both give false.
        /// </summary>
        public bool    HasNotes     => Notes     is { Count: > 0 };
        public bool    HasDocuments => Documents is { Count: > 0 };

        public List<NoteDto>               Notes     { get; init; } = [];
        public List<DocumentApiResponseItem> Documents { get; init; } = [];
        
        public GroupDto WorkgroupDto { get; init; }

        public TicketTypeDto TicketTypeDto { get; init; }

        public List<CustodianAccountDto> CustodianAccountDto { get; init; } = [];

        public override bool Equals(object obj)
        {
            return obj is WorkflowTicketModel model && Id == model.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
