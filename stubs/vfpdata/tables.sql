-- Sample data folder of the desktop attendance program, as SQL text for the VFP stand-in
-- (stubs/vfp/OleDb.cs): scripts/data.sh builds tables.sqlite from it beside an empty ft.exe.
-- Dates are relative to the day the folder is laid out.
CREATE TABLE sys (DataVer TEXT, Language TEXT, DateFormat NUMERIC, HourFormat NUMERIC, TimeFormat NUMERIC,
    Absent TEXT, Workday TEXT, WeekOn NUMERIC);
INSERT INTO sys VALUES ('2.2.0', 'English', 2, 1, 1, 'AB', 'W', 1);

CREATE TABLE badge (BadgeNo NUMERIC, BadgeName TEXT, Password TEXT, Dept TEXT, Section TEXT,
    Issued DATE, Expired DATE, Suspend LOGICAL);
INSERT INTO badge VALUES
    (1, 'Ann Admin', 'admin1', 'Office', 'Head', date('now', 'localtime', '-400 days'), NULL, 0),
    (2, 'Ben Baker', 'ben2', 'Sales', 'North', date('now', 'localtime', '-300 days'), NULL, 0),
    (3, 'Cat Cole', 'cat3', 'Sales', 'South', date('now', 'localtime', '-200 days'), NULL, 0),
    (4, 'Dan Dale', 'dan4', 'Sales', 'North', date('now', 'localtime', '-500 days'), date('now', 'localtime', '-1 day'), 0),
    (5, 'Eve Eads', 'eve5', 'Support', 'Desk', date('now', 'localtime', '-100 days'), NULL, 1),
    (6, 'Fay Ford', 'fay6', 'Support', 'Desk', date('now', 'localtime', '-50 days'), date('now', 'localtime', '+365 days'), 0);

CREATE TABLE dept_tbl (Dept TEXT, BadgeNo NUMERIC);
INSERT INTO dept_tbl VALUES ('Sales', 3), ('Support', 6), ('Office', NULL);

CREATE TABLE fptmp (BadgeNo NUMERIC, Privilege NUMERIC, Password TEXT, Fp0 TEXT, Fp1 TEXT, Fp2 TEXT, Fp3 TEXT,
    Fp4 TEXT, Fp5 TEXT, Fp6 TEXT, Fp7 TEXT, Fp8 TEXT, Fp9 TEXT);
INSERT INTO fptmp (BadgeNo, Privilege, Password) VALUES (1, 2, 'admin1');
-- Ben's registered fingerprints, fingers 0 and 3, as the scanner's text templates.
INSERT INTO fptmp (BadgeNo, Privilege, Password, Fp0, Fp3) VALUES (2, 0, '',
    'TWF0Y2hUZW1wbGF0ZS1CZW4tZmluZ2VyLTAtcmlkZ2VzLTE0LTA4LTIyLTMxLTA1',
    'TWF0Y2hUZW1wbGF0ZS1CZW4tZmluZ2VyLTMtcmlkZ2VzLTA5LTI3LTEzLTQ0LTE2');

-- Attendance of badges 1, 2, 3 and 6 for every day from the first of last month to today.
-- Weekdays are work days ('W'): some absent, some on leave ('AL'), some late in, early out, with
-- altered (_x) and changed (_c) times; Fridays carry overtime, DiffOT and a week sum; Cat (3)
-- works Saturday mornings as overtime on a rest day ('R'); some days carry a remark.
CREATE TABLE attend (BadgeNo NUMERIC, Date DATE, ShiftNo NUMERIC, ScheNo NUMERIC, DayType TEXT,
    "In" TEXT, Break TEXT, Resume TEXT, Out TEXT, Ot TEXT, Done TEXT,
    In_s NUMERIC, Break_s NUMERIC, Resume_s NUMERIC, Out_s NUMERIC, Ot_s NUMERIC, Done_s NUMERIC,
    In_x LOGICAL, Break_x LOGICAL, Resume_x LOGICAL, Out_x LOGICAL, Ot_x LOGICAL, Done_x LOGICAL,
    In_c LOGICAL, Break_c LOGICAL, Resume_c LOGICAL, Out_c LOGICAL, Ot_c LOGICAL, Done_c LOGICAL,
    Work NUMERIC, Overtime NUMERIC, DiffOt NUMERIC, Short NUMERIC, SumHr NUMERIC, SumOt NUMERIC, SumShort NUMERIC,
    LeaveType TEXT, Remark TEXT);
WITH RECURSIVE day(d) AS (
        SELECT date('now', 'localtime', 'start of month', '-1 month')
        UNION ALL SELECT date(d, '+1 day') FROM day WHERE d < date('now', 'localtime')),
    person(b) AS (VALUES (1), (2), (3), (6)),
    slot AS (SELECT b, d, CAST(strftime('%w', d) AS INTEGER) AS dow, (CAST(strftime('%d', d) AS INTEGER) + b) AS k FROM day, person),
    kind AS (SELECT *, CASE WHEN dow IN (0, 6) THEN (CASE WHEN b = 3 AND dow = 6 THEN 'extra' ELSE 'rest' END)
        WHEN k % 9 = 0 THEN 'absent' WHEN k % 11 = 0 THEN 'leave' ELSE 'work' END AS what FROM slot)
INSERT INTO attend SELECT b, d, 1, 1, CASE WHEN dow IN (0, 6) THEN 'R' ELSE 'W' END,
    CASE what WHEN 'work' THEN (CASE WHEN k % 5 = 0 THEN '08:12' ELSE '08:00' END) WHEN 'extra' THEN '09:00' ELSE '' END,
    CASE what WHEN 'work' THEN '12:00' ELSE '' END,
    CASE what WHEN 'work' THEN '13:00' ELSE '' END,
    CASE what WHEN 'work' THEN (CASE WHEN k % 7 = 0 THEN '16:45' ELSE '17:00' END) WHEN 'extra' THEN '12:00' ELSE '' END,
    CASE WHEN what = 'work' AND dow = 5 THEN '17:30' ELSE '' END,
    CASE WHEN what = 'work' AND dow = 5 THEN '19:30' ELSE '' END,
    CASE WHEN what = 'work' AND k % 5 = 0 THEN 0.2 ELSE 0 END, 0, 0,
    CASE WHEN what = 'work' AND k % 7 = 0 THEN 0.25 ELSE 0 END, 0, 0,
    what = 'work' AND k % 6 = 1, 0, 0, 0, 0, 0,
    0, 0, 0, what = 'work' AND k % 4 = 2, 0, 0,
    CASE what WHEN 'work' THEN 8 - (CASE WHEN k % 5 = 0 THEN 0.2 ELSE 0 END) - (CASE WHEN k % 7 = 0 THEN 0.25 ELSE 0 END) ELSE 0 END,
    CASE WHEN what = 'work' AND dow = 5 THEN 2 WHEN what = 'extra' THEN 3 ELSE 0 END,
    CASE WHEN what = 'work' AND dow = 5 THEN 0.5 ELSE 0 END,
    CASE WHEN what = 'work' THEN (CASE WHEN k % 5 = 0 THEN 0.2 ELSE 0 END) + (CASE WHEN k % 7 = 0 THEN 0.25 ELSE 0 END) ELSE 0 END,
    CASE WHEN what = 'work' AND dow = 5 THEN 40 ELSE 0 END,
    CASE WHEN what = 'work' AND dow = 5 THEN 2 ELSE 0 END, 0,
    CASE what WHEN 'leave' THEN 'AL' ELSE '' END, CASE WHEN what = 'work' AND k % 13 = 0 THEN 'Training' ELSE '' END
FROM kind;

CREATE TABLE schedule (ScheNo NUMERIC, TextID NUMERIC, Break TEXT, Resume TEXT, Ot TEXT, Done TEXT,
    WorkExt LOGICAL, DiffOtFrom TEXT, DiffOtTo TEXT);
INSERT INTO schedule VALUES (1, 0, '12:00', '13:00', '17:30', '19:30', 1, '18:00', '19:30');

CREATE TABLE "group" (GroupNo NUMERIC, SumOn LOGICAL, MinWork NUMERIC);
INSERT INTO "group" VALUES (1, 1, 40);

CREATE TABLE rmk_tbl (RemarkCode NUMERIC, Remark TEXT);
INSERT INTO rmk_tbl VALUES (1, 'Meeting'), (2, 'Training'), (3, 'Site visit');

CREATE TABLE finger (ClkID NUMERIC, ClkDesc TEXT, Model TEXT, Connection TEXT, SerialNo TEXT, ProductKey TEXT,
    Viewer TEXT, Disabled LOGICAL);
INSERT INTO finger VALUES (1, 'Front door', 'STANDIN', 'TCP/IP', 'SN0001', 'PK0001', 'no-key', 0),
    (2, 'Back door', 'STANDIN', 'TCP/IP', 'SN0002', 'PK0002', 'no-key', 0);

CREATE TABLE clkdata (BadgeNo NUMERIC, Date DATE, Time TEXT, Slot NUMERIC, ClkID NUMERIC);
INSERT INTO clkdata SELECT BadgeNo, Date, "In", 1, 1 FROM attend WHERE "In" <> '';

-- Terminal audit log: events 1 to 5 on both terminals every 3 hours of the last three days.
CREATE TABLE fptaudit (ClkID NUMERIC, BadgeNo NUMERIC, DateTime DATETIME, Activity NUMERIC, Event NUMERIC, Updated DATE);
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 24)
INSERT INTO fptaudit SELECT 1 + i % 2, CASE i % 4 WHEN 0 THEN 1 WHEN 1 THEN 2 WHEN 2 THEN 3 ELSE 6 END, datetime('now', 'localtime', 'start of day', '-' || (3 * i) || ' hours'),
    i % 4, 1 + i % 5, date('now', 'localtime', '-' || (i % 3) || ' days') FROM n;
