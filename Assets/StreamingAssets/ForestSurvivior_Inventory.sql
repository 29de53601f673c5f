-- The empty save database (DataService "ForestSurvivior_Inventory"); a new game recreates the tables and fills
-- InventoryDB_Record with one zero row an item.
-- Build: python3 -c "import sqlite3; c=sqlite3.connect('ForestSurvivior_Inventory'); c.executescript(open('ForestSurvivior_Inventory.sql').read()); c.commit()"
CREATE TABLE "InventoryDB_Record" ("id" integer primary key not null, "name" varchar, "count" integer,
  "durability" integer, "pickuped" integer, "RecoveryTime" datetime, "StackInfo" varchar, "LockCount" integer);
CREATE TABLE "ChestDB_Record" ("keyString" varchar primary key not null, "id" integer, "name" varchar,
  "count" integer, "durability" integer, "pickuped" integer, "handlerId" integer);
CREATE TABLE "ChestInfo_Record" ("id" integer primary key not null, "name" varchar, "capacity" integer,
  "durability" integer);
