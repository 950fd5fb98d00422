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
INSERT INTO fptmp (BadgeNo, Privilege, Password) VALUES (1, 2, 'admin1'), (2, 0, '');
