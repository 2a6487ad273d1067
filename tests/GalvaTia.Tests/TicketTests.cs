/*
 * Drives the Tickets operations through Api.Post: lookups, raising and updating tickets, per-user
 * ticket lists, status changes, files, assignments and notice recipients. NewTicket raises a
 * ticket on a project built by CustomerProjectTests, and employees and users come from
 * MemberTests.NewEmployeeUser. Ticket, Ids and Assign read one ticket, collect the TicketIDs a
 * list operation returns in order, and assign users in one call. Several tests move one ticket
 * through resolve, close and reopen, then check both its status and the lists or update trail that
 * result.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace GalvaTia.Tests;

public class TicketTests
{
    /// <summary>
    /// Status IDs that the lookups and status assertions compare against.
    /// </summary>
    const int New = 1, Resolved = 3, Closed = 4, Reopened = 5;

    /// <summary>Raises a ticket on the project; returns its ID.</summary>
    public static async Task<long> NewTicket(string projectID, string title = "Login fails", string fileIDs = "")
    {
        // TicketDate is in day/month/year form; the reporter address set here shows up later in
        // the notice recipient lists. TicketFileIDs links previously uploaded files by
        // comma-separated IDs.
        var saved = await Api.Post("Tickets", "SaveTicket", new { RecMode = "InsertTicket", TicketID = 0, ProjectID = projectID, TicketTypeID = 1, PriorityID = 2, ShortTitle = title, Description = "Steps", ReportedBy = "jo@customer.test", TicketDate = "01/03/2026", LoggedInUserID = "admin", TicketFileIDs = fileIDs });
        Assert.Equal(0, saved.Status);
        return (long)saved.Rows[0]!["TicketID"]!;
    }

    /// <summary>
    /// Assert.Single makes the caller fail unless exactly one ticket row matches.
    /// </summary>
    static async Task<JsonNode> Ticket(long id) => Assert.Single((await Api.Post("Tickets", "GetTickets", new { TicketID = id })).Rows)!;
    /// <summary>
    /// The IDs keep the order the operation returned them in, so callers can assert the list order.
    /// </summary>
    static async Task<List<long>> Ids(string operation, object body) => (await Api.Post("Tickets", operation, body)).Rows.Select(r => (long)r!["TicketID"]!).ToList();
    /// <summary>
    /// All users go in one SaveTicketAssignment call, one row each, with 4 assigned hours.
    /// </summary>
    static async Task Assign(long ticket, params string[] users) =>
        Assert.Equal(0, (await Api.Post("Tickets", "SaveTicketAssignment", users.Select(u => new { RecMode = "InsertTicketAssignment", TicketID = ticket, AssignedToUserID = u, AssignedHours = 4m, LoggedInUserID = "admin" }))).Status);

    [Fact]
    public async Task Lookups_TypesPrioritiesNextStatusesAndProjectContacts()
    {
        Assert.True((await Api.Post("Tickets", "GetTicketTypes", new { TicketTypeID = 0 })).Rows.Count > 1);
        Assert.Single((await Api.Post("Tickets", "GetPriorities", new { PriorityID = 2 })).Rows);
        // From Resolved, the only next statuses offered are Closed and then Reopened, in that
        // order.
        var fromResolved = (await Api.Post("Tickets", "GetRelevantTicketStatus", new { TicketStatusID = Resolved, LoggedInUserID = "admin" })).Rows.Select(r => (int)r!["TicketStatusID"]!);
        Assert.Equal(new[] { Closed, Reopened }, fromResolved);

        string customer = await CustomerProjectTests.NewCustomer();
        foreach (var name in new[] { "Ann", "Bob" })
            await Api.Post("MemberData", "SaveCustomerContact", new { CustomerID = customer, FirstName = name, LastName = "Ray" });
        // The project belongs to the customer, so its contacts are the two just saved, returned in
        // saving order.
        var contacts = await Api.Post("Tickets", "GetCustContactsByProject", new { ProjectID = await CustomerProjectTests.NewProject(customer), LoggedInUserID = "admin" });
        Assert.Equal(new[] { "Ann", "Bob" }, contacts.Rows.Select(r => (string?)r!["FirstName"]));
    }

    [Fact]
    public async Task Tickets_RaiseUpdateListAndTheUsersLists()
    {
        var (emp, member) = await MemberTests.NewEmployeeUser();
        var (_, assignee) = await MemberTests.NewEmployeeUser();
        string customer = await CustomerProjectTests.NewCustomer();
        // Only the first project gets the member's employee; the second gets none, so the member
        // sees tickets a and b but not c.
        string project = await CustomerProjectTests.NewProject(customer, emp), other = await CustomerProjectTests.NewProject(customer);
        long a = await NewTicket(project), b = await NewTicket(project, "Report slow"), c = await NewTicket(other);
        Assert.Equal(0, (await Api.Post("Tickets", "SaveTicket", new { RecMode = "UpdateTicket", TicketID = a, ProjectID = project, TicketTypeID = 2, PriorityID = 1, ShortTitle = "Login fails on Safari", TicketDate = "01/03/2026", LoggedInUserID = "admin" })).Status);
        var one = await Ticket(a);
        // Updating sets a new title and priority but leaves the status at New, and the CustomerID
        // comes from the ticket's project.
        Assert.Equal(("Login fails on Safari", 1, New, customer), ((string?)one["ShortTitle"], (int)one["PriorityID"]!, (int)one["TicketStatusID"]!, (string?)one["CustomerID"]));
        Assert.Contains(c, await Ids("GetTickets", new { TicketID = 0 }));
        // A year-first TicketDate is refused, since these calls take the date as day/month/year.
        Api.Failed(await Api.Post("Tickets", "SaveTicket", new { RecMode = "UpdateTicket", TicketID = a, ProjectID = project, ShortTitle = "Dated", TicketDate = "2026-03-01", LoggedInUserID = "admin" }));

        // a team member sees the project's tickets, an assignee the ticket assigned to it, a contact its customer's
        Assert.Equal(new[] { b, a }, await Ids("GetTicketsByUserID", new { LoggedInUserID = member }));
        await Assign(c, assignee);
        Assert.Equal(new[] { c }, await Ids("GetTicketsByUserID", new { LoggedInUserID = assignee }));
        string contactUser = Api.Unique("c");
        int contact = (int)(await Api.Post("MemberData", "SaveCustomerContact", new { CustomerID = customer, FirstName = "Jo" })).Rows[0]!["CustomerContactID"]!;
        // RoleID 5 with a CustomerContactID makes this user a customer contact with no employee
        // link, so it sees every ticket of the customer.
        await Api.Post("MemberData", "SaveUser", new { RecMode = "I", UserID = contactUser, UserPwd = "pw", RoleID = 5, IsActive = 1, EmpDetails = new { }, CustomerDetails = new { CustomerContactID = contact } });
        Assert.Equal(new[] { c, b, a }, await Ids("GetTicketsByUserID", new { LoggedInUserID = contactUser }));
        // Adding ProjectID narrows the contact's list to that project's ticket.
        Assert.Equal(new[] { c }, await Ids("GetTicketsByUserID", new { LoggedInUserID = contactUser, ProjectID = other }));

        Assert.Equal(new[] { c }, await Ids("GetTicketListForTSBookingByUserID", new { LoggedInUserID = assignee, CustomerID = customer }));
        // The member is on the project team but holds no assignment, so there is nothing to book
        // time against.
        Assert.Empty(await Ids("GetTicketListForTSBookingByUserID", new { LoggedInUserID = member }));
    }

    [Fact]
    public async Task StatusFilters_ClosedLeavesOpenListAndReopenedComesBack()
    {
        var (emp, user) = await MemberTests.NewEmployeeUser();
        string project = await CustomerProjectTests.NewProject(await CustomerProjectTests.NewCustomer(), emp);
        long fresh = await NewTicket(project), worked = await NewTicket(project);
        await Assign(worked, user);
        var filter = new { LoggedInUserID = user, ProjectID = project };

        // Only the unassigned ticket counts as new, while the open list holds both, newest first.
        Assert.Equal(new[] { fresh }, await Ids("GetNewTicketsByUserID", filter));
        Assert.Equal(new[] { worked, fresh }, await Ids("GetOpenTicketsByUserID", filter));
        await Api.Post("Tickets", "ResolveTicket", new { TicketID = worked, Solution = "Patched", LoggedInUserID = user });
        Assert.Equal(new[] { worked }, await Ids("GetResolvedTicketsByUserID", filter));
        // Resolving moves the ticket out of the open list and into the resolved one; closing then
        // moves it from resolved to closed.
        Assert.Equal(new[] { fresh }, await Ids("GetOpenTicketsByUserID", filter));
        await Api.Post("Tickets", "CloseTicket", new { TicketID = worked, LoggedInUserID = user });
        Assert.Equal(new[] { worked }, await Ids("GetClosedTicketsByUserID", filter));
        Assert.Empty(await Ids("GetResolvedTicketsByUserID", filter));
        await Api.Post("Tickets", "ReopenTicket", new { TicketID = worked, ReasonForReopen = "Still fails", LoggedInUserID = user });
        // Reopening puts the ticket back into the open list ahead of the fresh one and empties the
        // closed list.
        Assert.Equal(new[] { worked, fresh }, await Ids("GetOpenTicketsByUserID", filter));
        Assert.Empty(await Ids("GetClosedTicketsByUserID", filter));
    }

    [Fact]
    public async Task StatusChanges_ResolveCommentCloseReopen_EachLeavesAnUpdate()
    {
        long ticket = await NewTicket(await CustomerProjectTests.NewProject(await CustomerProjectTests.NewCustomer()));
        Assert.Equal(0, (await Api.Post("Tickets", "ResolveTicket", new { RecMode = "InsertTicketResolution", TicketID = ticket, Solution = "Cleared cache", RelDeploymentSteps = "None", LoggedInUserID = "admin" })).Status);
        var resolved = await Ticket(ticket);
        Assert.Equal(Resolved, (int)resolved["TicketStatusID"]!);
        // The resolved timestamp is formatted day-month-year, so it starts with today's local date
        // in that form.
        Assert.StartsWith(DateTime.Now.ToString("dd-MM-yyyy"), (string?)resolved["TicketResolvedDateTime"]);
        var resolution = Assert.Single((await Api.Post("Tickets", "GetTicketResolutions", new { TicketID = ticket, LoggedInUserID = "admin" })).Rows)!;
        Assert.Equal(("Cleared cache", "None"), ((string?)resolution["Solution"], (string?)resolution["RelDeploymentSteps"]));

        await Api.Post("Tickets", "PostResolutionComments", new { TicketID = ticket, Comments = "Works now", LoggedInUserID = "admin" });
        await Api.Post("Tickets", "CloseTicket", new { TicketID = ticket, LoggedInUserID = "admin" });
        Assert.Equal(Closed, (int)(await Ticket(ticket))["TicketStatusID"]!);
        // A LoggedInUserID of Api.TooLong makes this close fail, and the ticket stays Closed.
        Api.Failed(await Api.Post("Tickets", "CloseTicket", new { TicketID = ticket, LoggedInUserID = Api.TooLong }));
        Assert.Equal(0, (await Api.PostVerdict("Tickets", "ReopenTicket", new { TicketID = ticket, ReasonForReopen = "Broke again", LoggedInUserID = "admin" })).Status);
        Assert.Equal(Reopened, (int)(await Ticket(ticket))["TicketStatusID"]!);
        // A second reopen is refused while the ticket is already reopened.
        Assert.NotEqual(0, (await Api.PostVerdict("Tickets", "ReopenTicket", new { TicketID = ticket, ReasonForReopen = "Again", LoggedInUserID = "admin" })).Status);

        var updates = (await Api.Post("Tickets", "GetTicketUpdates", new { TicketID = ticket })).Rows;
        // Every status change adds an automatic update, and the posted comment sits between the
        // resolve and close entries in time order.
        Assert.Equal(new[] { "Ticket raised.", "Ticket resolved.", "Works now", "Ticket closed.", "Ticket reopened." }, updates.Select(r => (string?)r!["Comments"]));
        Assert.Equal("Broke again", (string?)updates[^1]!["ReasonForReopen"]);
    }

    [Fact]
    public async Task Files_UploadTwoListFetchBack()
    {
        // A short 6-byte array and a 5000-byte array whose values wrap every 256 bytes, so both
        // small and larger payloads are round-tripped.
        var bytes = new[] { new byte[] { 37, 80, 68, 70, 0, 255 }, Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray() };
        var ids = new List<long>();
        foreach (var (name, content) in new[] { ("spec.pdf", bytes[0]), ("screen.png", bytes[1]) })
            ids.Add((long)(await Api.Post("Tickets", "SaveTicketFile", new { RecMode = "InsertTicketFile", FileName = name, File = Convert.ToBase64String(content) })).Rows[0]!["TicketFileID"]!);
        // The uploaded files exist before the ticket and are linked to it only through the
        // comma-joined IDs.
        long ticket = await NewTicket(await CustomerProjectTests.NewProject(await CustomerProjectTests.NewCustomer()), fileIDs: string.Join(",", ids));

        var files = (await Api.Post("Tickets", "GetTicketFilesByUserID", new { TicketID = ticket, LoggedInUserID = "admin" })).Rows;
        Assert.Equal(new[] { "spec.pdf", "screen.png" }, files.Select(r => (string?)r!["FileName"]));
        var pdf = Assert.Single((await Api.Post("Tickets", "GetTicketFile", new { TicketFileID = ids[0] })).Rows)!;
        Assert.Equal(bytes[0], Convert.FromBase64String((string)pdf["File"]!));
        // The content type is taken from the file name's extension.
        Assert.Equal("application/pdf", (string?)pdf["FileContentType"]);
        Assert.Equal(bytes[1], Convert.FromBase64String((string)(await Api.Post("Tickets", "GetTicketFile", new { TicketFileID = ids[1] })).Rows[0]!["File"]!));
        // File content that is not base64 is refused.
        Api.Failed(await Api.Post("Tickets", "SaveTicketFile", new { RecMode = "InsertTicketFile", FileName = "notes.txt", File = "not base64!" }));
    }

    [Fact]
    public async Task Assignments_TwoInOneCallListDelete()
    {
        var (e1, u1) = await MemberTests.NewEmployeeUser();
        var (e2, u2) = await MemberTests.NewEmployeeUser();
        // The employees get personal email addresses here because the assignment response reports
        // the assignees' emails.
        await Api.Post("MemberData", "SaveEmployee", new { RecMode = "U", EmployeeID = e1, FirstName = "A", IsActive = 1, PersonalEmailID = "a@staff.test", CAddress = new { }, PAddress = new { } });
        await Api.Post("MemberData", "SaveEmployee", new { RecMode = "U", EmployeeID = e2, FirstName = "B", IsActive = 1, PersonalEmailID = "b@staff.test", CAddress = new { }, PAddress = new { } });
        long ticket = await NewTicket(await CustomerProjectTests.NewProject(await CustomerProjectTests.NewCustomer()));

        var saved = await Api.Post("Tickets", "SaveTicketAssignment", new[]
        {
            new { RecMode = "InsertTicketAssignment", TicketID = ticket, AssignedToUserID = u1, AssignedHours = 6m, AdditionalHours = 0m, LoggedInUserID = "admin" },
            new { RecMode = "InsertTicketAssignment", TicketID = ticket, AssignedToUserID = u2, AssignedHours = 2.5m, AdditionalHours = 1m, LoggedInUserID = "admin" },
        });
        // Both counts and emails are comma-joined in the order of the submitted rows.
        Assert.Equal((0, "1,1", "a@staff.test,b@staff.test"), (saved.Status, (string?)saved.Rows[0]!["Count"], (string?)saved.Rows[0]!["AssignedToEmail"]));
        var team = (await Api.Post("Tickets", "GetTicketAssignment", new { TicketID = ticket })).Rows;
        Assert.Equal(new[] { 6m, 2.5m }, team.Select(r => (decimal)r!["AssignedHours"]!));
        // Once assigned, the ticket's status moves from New to 2.
        Assert.Equal(2, (int)(await Ticket(ticket))["TicketStatusID"]!);
        // The batch pairs a valid update with an insert whose user ID is Api.TooLong, and the call
        // as a whole fails.
        Api.Failed(await Api.Post("Tickets", "SaveTicketAssignment", new[]
        {
            new { RecMode = "UpdateTicketAssignment", TicketID = ticket, AssignedToUserID = u1, AssignedHours = 6m, AdditionalHours = 0m, LoggedInUserID = "admin" },
            new { RecMode = "InsertTicketAssignment", TicketID = ticket, AssignedToUserID = Api.TooLong, AssignedHours = 1m, AdditionalHours = 0m, LoggedInUserID = "admin" },
        }));

        // Deleting the second assignment leaves only u1; the later delete with an over-long
        // LoggedInUserID fails.
        Assert.Equal(0, (await Api.Post("Tickets", "DeleteTicketAssignment", new { TicketID = ticket, TicketAssignmentID = (long)team[1]!["TicketAssignmentID"]!, LoggedInUserID = "admin" })).Status);
        Assert.Equal(new[] { u1 }, (await Api.Post("Tickets", "GetTicketAssignment", new { TicketID = ticket })).Rows.Select(r => (string?)r!["AssignedToUserID"]));
        Api.Failed(await Api.Post("Tickets", "DeleteTicketAssignment", new { TicketID = ticket, TicketAssignmentID = (long)team[0]!["TicketAssignmentID"]!, LoggedInUserID = Api.TooLong }));
    }

    [Fact]
    public async Task NoticeRecipients_FromTheProjectListsAndReporter()
    {
        string customer = await CustomerProjectTests.NewCustomer(), project = Api.Unique("P");
        // The project is saved directly instead of through NewProject so it carries TO and CC
        // lists and SendEmailToReportedBy set to 1.
        await Api.Post("Projects", "SaveProject", new { RecMode = "I", ProjectID = project, ProjectName = "Mail", CustomerID = customer, IsActive = 1, ProjectEmailsTO = "pm@staff.test", ProjectEmailsCC = "lead@staff.test", SendEmailToReportedBy = 1 });
        long ticket = await NewTicket(project);
        var (e, u) = await MemberTests.NewEmployeeUser();
        await Api.Post("MemberData", "SaveEmployee", new { RecMode = "U", EmployeeID = e, FirstName = "C", IsActive = 1, PersonalEmailID = "dev@staff.test", CAddress = new { }, PAddress = new { } });
        await Assign(ticket, u);

        var notice = Assert.Single((await Api.Post("Tickets", "GetProjectEmails", new { TicketID = ticket, ProjectID = project, LoggedInUserID = "admin" })).Rows)!;
        // With SendEmailToReportedBy set, the ticket's reporter is added after the project's TO
        // list, and CC is the project's CC list.
        Assert.Equal(("pm@staff.test,jo@customer.test", "lead@staff.test"), ((string?)notice["EmailsTO"], (string?)notice["EmailsCC"]));
        var resolved = Assert.Single((await Api.Post("Tickets", "GetResolveTicketEmails", new { TicketID = ticket, ProjectID = project, LoggedInUserID = "admin" })).Rows)!;
        // For a resolved-ticket notice, the assignee's personal email is added after the project's
        // CC list.
        Assert.Equal("lead@staff.test,dev@staff.test", (string?)resolved["EmailsCC"]);
    }
}
