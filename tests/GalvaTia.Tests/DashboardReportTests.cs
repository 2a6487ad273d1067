/*
 * ReportData is an xUnit class fixture, built once before DashboardReportTests runs and shared by
 * all its tests. Its InitializeAsync applies application settings, takes a booking from
 * TimesheetTests.Booking, moves the AMC end date and a new BREP due date into the coming days,
 * adds two March bookings and one hour today, saves, submits and approves a generated timesheet,
 * and adds attendance and an outdoor entry. The tests then read dashboards and reports and check
 * figures derived from that data. Reports cover shared tables, so many checks keep only this
 * fixture's rows with Mine.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace GalvaTia.Tests;

/// <summary>The data the earlier jobs make: a ticket with booked hours in March and today, a generated timesheet
/// approved under an AMC ending soon, a BREP falling due, attendance and an outdoor entry.</summary>
public class ReportData : IAsyncLifetime
{
    /// <summary>
    /// Filled in InitializeAsync and read by every test through the fixture.
    /// </summary>
    public string Customer = "", Project = "", User = "", Employee = "";
    public int AMC;
    public long Ticket;

    public async Task InitializeAsync()
    {
        // Settings go first, so every later step runs under them.
        await Api.Post("MemberData", "SaveApplicationSettings", MemberTests.AppSettings);
        (Customer, Project, AMC, Ticket, User) = await TimesheetTests.Booking();
        Employee = (string)(await Api.Post("MemberData", "GetUsers", new { UserID = User })).Rows[0]!["EmployeeID"]!;
        // Rewrites the fixture's contract to end 10 days from today, which is what puts it among
        // the AMC alerts checked later.
        await Api.Post("MemberData", "SaveCustomerAMC", new { CustAMCID = AMC, CustomerID = Customer, ProjectID = Project, AMCStartDate = "01/01/2026", AMCEndDate = DateTime.Today.AddDays(10).ToString("dd/MM/yyyy"), WorkingHoursPerDay = 8, IsActive = 1 });
        // A new BREP due 5 days from today, so a BREP alert for this customer is expected.
        await Api.Post("MemberData", "SaveCustomerBREP", new { CustBREPID = 0, CustomerID = Customer, BREPDate = "01/01/2026", BREPDueDate = DateTime.Today.AddDays(5).ToString("dd/MM/yyyy"), BREPAmount = 900m });
        // Later checks expect these two March lines to total 7 hours, as 3 and 4 hours.
        var lines = await TimesheetTests.BookTwo(Ticket, User);
        // One hour booked today; the last-7-days and current-month figures count only this hour.
        await Api.Post("Timesheets", "BookTimesheets", new[] { new { TicketID = Ticket, Date = DateTime.Today.ToString("dd/MM/yyyy"), Hours = 1m, LoggedInUserID = User } });

        // sheet is kept so that approval can send the same data with the new ID; each line is
        // given 3.5 billable hours.
        var sheet = new { GenTSID = 0, CustomerID = Customer, ProjectID = Project, StartDate = "01/03/2026", EndDate = "31/03/2026", GeneratedBy = "admin", ApprovedBy = "admin", GenTimesheetDetails = lines.Select(id => new { TimesheetID = id, BillableHours = 3.5m }), GenFixedHourDetails = Array.Empty<object>() };
        // Saving with GenTSID 0 creates the sheet and returns its ID as NewGenTSID.
        int gen = (int)(await Api.Post("Timesheets", "SaveGenTimesheets", sheet)).Rows[0]!["NewGenTSID"]!;
        // Submission needs only the ID, so both detail lists are sent empty.
        await Api.Post("Timesheets", "SubmitGenTimesheets", new { GenTSID = gen, GeneratedBy = "admin", GenTimesheetDetails = Array.Empty<object>(), GenFixedHourDetails = Array.Empty<object>() });
        // Approval must come after submission and sends the saved sheet again with its ID.
        await Api.Post("Timesheets", "ApproveGenTimesheets", sheet with { GenTSID = gen });

        string card = Api.Unique("CARD");
        await Api.Post("MemberData", "SaveEmployee", new { RecMode = "U", EmployeeID = Employee, FirstName = "Report", IsActive = 1, MachineId = card, CAddress = new { }, PAddress = new { } });
        // 09:00 to 18:00 on 2 and 3 March gives 9 hours each, 18 for the week.
        foreach (var day in new[] { new DateTime(2026, 3, 2), new DateTime(2026, 3, 3) })
            await Api.DbScalar("INSERT INTO Attendance (MachineID, AttendanceDate, InTime, OutTime) VALUES (@m, @d, @i, @o)", ("@m", card), ("@d", day), ("@i", day.AddHours(9)), ("@o", day.AddHours(18)));
        // The outdoor entry on 3 March carries the remark the attendance report shows for that
        // day.
        await Api.Post("Timesheets", "SaveOutdoorEntry", new { RecMode = "Insert", EmployeeID = Employee, ODDate = "2026-03-03 00:00:00", InTime = "2026-03-03 14:00:00", OutTime = "2026-03-03 17:00:00", ProjectID = Project, Remarks = "At client", LoggedInUserID = User });
    }

    /// <summary>
    /// Nothing is torn down; the data stays in the database.
    /// </summary>
    public Task DisposeAsync() => Task.CompletedTask;
}

public class DashboardReportTests(ReportData d) : IClassFixture<ReportData>
{
    /// <summary>
    /// ToString lets numeric columns such as RefID match a string like d.AMC.ToString().
    /// </summary>
    static IEnumerable<JsonNode> Mine(JsonArray rows, string column, string value) => rows.Where(r => r![column]?.ToString() == value).Select(r => r!);

    [Fact]
    public async Task Dashboard_WidgetsCountsTimesheetStatusProjectsAndAlerts()
    {
        var widgets = (await Api.Post("Tickets", "GetDashboardWidgetData", new { LoggedInUserID = d.User, RoleID = 4 })).Rows;
        // Role 4 is expected to get exactly these four widgets, in this order.
        Assert.Equal(new[] { "Ticket summary", "My timesheet status", "My attendance", "Birthdays" }, widgets.Select(r => (string?)r!["WidgetName"]));
        var counts = (await Api.Post("Tickets", "GetDBTicketSummaryData", new { LoggedInUserID = d.User })).Rows;
        // The first row's count is expected to be 0 and the second's 1, the fixture's one ticket.
        Assert.Equal((0, 1), ((int)counts[0]!["TicketCount"]!, (int)counts[1]!["TicketCount"]!));

        var week = (await Api.Post("Tickets", "GetDBTimesheetStatusData", new { LoggedInUserID = d.User })).Rows;
        // One row per day for the last 7 days; the last row is today with the 1 hour booked in
        // setup.
        Assert.Equal((7, 1m), (week.Count, (decimal)week[^1]!["BookedHours"]!));
        // Asked as admin, the list holds every user; this user's last 7 days sum to the 1 hour
        // booked today.
        Assert.Equal(1m, (decimal)Mine((await Api.Post("Tickets", "GetDBTimesheetStatusDataAll", new { LoggedInUserID = "admin" })).Rows, "UserID", d.User).Single()["BookedHoursLast7Days"]!);
        // Asked as the plain user, the all-users list is empty.
        Assert.Empty((await Api.Post("Tickets", "GetDBTimesheetStatusDataAll", new { LoggedInUserID = d.User })).Rows);
        Assert.Equal(1m, (decimal)Assert.Single((await Api.Post("Tickets", "GetDBProjectwiseTimesheetData", new { LoggedInUserID = d.User })).Rows)!["BookedHours"]!);
        // The performance figure counts all 8 hours: 7 in March plus 1 today.
        Assert.Equal(8m, (decimal)Assert.Single((await Api.Post("Tickets", "GetDBProjectwisePerformanceData", new { LoggedInUserID = d.User })).Rows)!["BookedHours"]!);

        var alerts = (await Api.Post("Tickets", "GetDBAlertsData", new { LoggedInUserID = "admin" })).Rows;
        // Exactly one AMC alert refers to this contract, because it now ends within 10 days.
        Assert.Single(Mine(alerts, "RefID", d.AMC.ToString()).Where(r => (string?)r["AlertType"] == "AMC"));
        Assert.Contains(alerts, r => (string?)r!["AlertType"] == "BREP" && ((string?)r!["CustomerName"])!.Contains(d.Customer));
    }

    [Fact]
    public async Task ManagerReports_ForAPeriodProjectTypesAndStatuses()
    {
        // march is reused with `with` to change only the status filter; an empty TicketStatusID is
        // expected to leave the ticket in.
        var march = new { FromDt = "01/03/2026", ToDt = "31/03/2026", ProjectID = d.Project, TicketTypeID = "1,2", TicketStatusID = "", LoggedInUserID = "admin" };
        Assert.Equal(new[] { d.Ticket }, (await Api.PostReport("Tickets", "GetReportMgrTickets", march)).Select(r => (long)r!["TicketID"]!));
        Assert.Empty(await Api.PostReport("Tickets", "GetReportMgrTickets", march with { TicketStatusID = "3,4" }));
        // One row per March line: 3 and 4 hours.
        Assert.Equal(new[] { 3m, 4m }, (await Api.PostReport("Tickets", "GetReportMgrTimesheets", march)).Select(r => (decimal)r!["Hours"]!));
        var assigned = Assert.Single(await Api.PostReport("Tickets", "GetReportAssignedBookedTimesheets", march))!;
        // 8 hours were assigned against the 7 booked in March.
        Assert.Equal((8m, 7m), ((decimal)assigned["AssignedHours"]!, (decimal)assigned["BookedHours"]!));
        var months = await Api.PostReport("Tickets", "GetReportMonthwiseTimesheet", new { FromMonth = "01/2026", ToMonth = "03/2026", ProjectID = d.Project, LoggedInUserID = "admin" });
        // Only March has bookings in January to March, so one month row comes back with 7 hours.
        Assert.Equal(("03/2026", 7m), ((string?)Assert.Single(months)!["ForMonth"], (decimal)months[0]!["BookedHours"]!));
    }

    [Fact]
    public async Task AttendanceReports_DaysWeeksAndOutdoorEntries()
    {
        var days = Mine(await Api.PostReport("Tickets", "GetReportAttendance", new { ForMonth = "03/2026", ShowODRemarks = 1, LoggedInUserID = "admin" }), "EmployeeID", d.Employee).ToList();
        // One row per day of March for this employee, 31 in all.
        Assert.Equal(31, days.Count);
        // Index 2 is 3 March: 9 attendance hours, 4 booked hours and the outdoor remark.
        Assert.Equal((9m, 4m, "At client"), ((decimal)days[2]["AttendanceHours"]!, (decimal)days[2]["BookedHours"]!, (string?)days[2]["ODRemarks"]));
        // With ShowODRemarks 0 the same day's remark comes back null.
        Assert.Null(Mine(await Api.PostReport("Tickets", "GetReportAttendance", new { ForMonth = "03/2026", ShowODRemarks = 0 }), "EmployeeID", d.Employee).ElementAt(2)["ODRemarks"]);

        var weeks = Mine(await Api.PostReport("Tickets", "GetReportAttendanceWeekly", new { ForMonth = "03/2026", ShowODRemarks = 1 }), "EmployeeID", d.Employee).ToList();
        // The week with 2 and 3 March holds 9 + 9 = 18 attendance hours and both March lines, 7
        // booked hours.
        Assert.Equal((18m, 7m), ((decimal)weeks[1]["AttendanceHours"]!, (decimal)weeks[1]["BookedHours"]!));
        Assert.Equal(1, Mine(await Api.PostReport("Tickets", "GetReportOutdoorEntries", new { ForMonth = "03/2026" }), "EmployeeID", d.Employee).Count());
    }

    [Fact]
    public async Task AMCReports_BoughtAndUsedPerContractAndMonth()
    {
        var summary = Assert.Single(await Api.PostReport("Tickets", "GetReportAMCSummary", new { CustomerAMCID = d.AMC, FromDt = "01/01/2026", ToDt = "31/12/2026" }))!;
        // Balance is purchased less used: 100 - 7 = 93; this is read before the next line adds
        // hours.
        Assert.Equal((100m, 7m, 93m), ((decimal)summary["PurchasedHours"]!, (decimal)summary["UsedHours"]!, (decimal)summary["BalanceHours"]!));
        // Adds a 20-hour line to the fixture's contract, so later reads see it.
        await Api.Post("MemberData", "SaveAMCLine", new[] { new { CustAMCID = d.AMC, AMCLineDate = "01/07/2026", PurHours = 20m, PurDays = 2.5m } });
        // The contract's lines come back in date order: the first line's 100 hours, then the new
        // 20.
        Assert.Equal(new[] { 100m, 20m }, (await Api.PostReport("Tickets", "GetReportAMCDetails", new { CustomerAMCID = d.AMC })).Select(r => (decimal)r!["PurHours"]!));
        var months = await Api.PostReport("Tickets", "GetCustomerAMCMonthlySummary", new { CustomerAMCID = d.AMC, AMCProjectID = d.Project });
        // The monthly summary puts the 7 March hours in the 03/2026 row.
        Assert.Equal(7m, (decimal)months.Single(r => (string?)r!["ForMonth"] == "03/2026")!["UsedHours"]!);
    }

    [Fact]
    public async Task Charts_BookedHoursPerMonthProjectAndEmployee()
    {
        // Months are matched as MM/yyyy text, as the reports return them.
        string thisMonth = DateTime.Today.ToString("MM/yyyy");
        var range = new { FromMonth = "03/2026", ToMonth = thisMonth, ProjectID = d.Project, LoggedInUserID = "admin" };
        var perProject = await Api.PostReport("Tickets", "GetChartMonthwiseProjectwiseTimesheet", range);
        // Expected two month rows: March with 7 hours and the current month with the 1 hour booked
        // today.
        Assert.Equal(new[] { ("03/2026", 7m), (thisMonth, 1m) }, perProject.Select(r => ((string)r!["ForMonth"]!, (decimal)r!["BookedHours"]!)));
        Assert.Equal(new[] { 7m, 1m }, (await Api.PostReport("Tickets", "GetChartMonthwiseTimesheet", range)).Select(r => (decimal)r!["BookedHours"]!));
        var perEmployee = await Api.PostReport("Tickets", "GetChartEmpwiseProjectTimesheet", new { FromMonth = "03/2026", ToMonth = thisMonth, EmployeeID = d.Employee });
        // All of the employee's 8 hours, 7 + 1, fall on the one project, so a single row comes
        // back.
        Assert.Equal(8m, (decimal)Assert.Single(perEmployee)!["BookedHours"]!);
    }
}
