-- MySQL (MariaDB) data the code names. piddb.pidtbl and its user are the ones Test.aspx connects
-- to; the tcmsv2 database holds what the shared classes read: ResourceData.UpdateChanges' user
-- table, ResourceText.GetStringDB's stored values and SerialNumbers' activation records (none).
CREATE DATABASE IF NOT EXISTS piddb;
CREATE TABLE IF NOT EXISTS piddb.pidtbl (sn VARCHAR(20) PRIMARY KEY, netcnt INT);
INSERT IGNORE INTO piddb.pidtbl VALUES ('3454597', 41);
CREATE USER IF NOT EXISTS 'piduser'@'localhost' IDENTIFIED BY 'YOUR_PASSWORD';
CREATE USER IF NOT EXISTS 'piduser'@'127.0.0.1' IDENTIFIED BY 'YOUR_PASSWORD';
GRANT SELECT ON piddb.* TO 'piduser'@'localhost', 'piduser'@'127.0.0.1';

CREATE DATABASE IF NOT EXISTS tcmsv2;
CREATE TABLE IF NOT EXISTS tcmsv2.user (username VARCHAR(50) PRIMARY KEY, password VARCHAR(100));
CREATE TABLE IF NOT EXISTS tcmsv2.resource_text (name VARCHAR(50) PRIMARY KEY, value VARCHAR(200));
INSERT IGNORE INTO tcmsv2.resource_text VALUES ('CompanyMenu', 'en-GB');
CREATE TABLE IF NOT EXISTS tcmsv2.activation (SerialNo VARCHAR(50), ProductID VARCHAR(50), ActivationKey VARCHAR(200));
CREATE USER IF NOT EXISTS 'tcmsv2'@'localhost' IDENTIFIED BY 'tcmsv2';
CREATE USER IF NOT EXISTS 'tcmsv2'@'127.0.0.1' IDENTIFIED BY 'tcmsv2';
GRANT ALL ON tcmsv2.* TO 'tcmsv2'@'localhost', 'tcmsv2'@'127.0.0.1';
