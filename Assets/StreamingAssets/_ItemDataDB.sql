-- Item and animal balance (read by BalanceManager through DataService "_ItemDataDB").
-- Build: python3 -c "import sqlite3; c=sqlite3.connect('_ItemDataDB'); c.executescript(open('_ItemDataDB.sql').read()); c.commit()"
-- itemType: 1 Craft, 2 Armour, 3 Weapon, 4 Consumable, 5 Constructions, 7 Supply.
-- damageType: 1 Animal, 2 Tree, 3 Rock.  attackType: 1 Melee, 2 Bow, 3 Fishing, 4 Spear, 5 Torch, 6 Bucket, 7 tameRod.
-- equip: 0 Weapon, 1 Head, 3 Shoes, 4 Chest, 6 Supply.  SupplyType: 1 Arrow, 2 Hook.
CREATE TABLE "ItemDataDB" ("id" integer, "_typeItem" varchar, "hand" integer, "itemType" integer, "damageType" integer,
  "attackType" integer, "attackRange" float, "eatScores" integer, "healthScores" integer, "damageScores" integer,
  "waterScores" integer, "craftTime" float, "equip" integer, "stackCount" integer, "targetLock" integer,
  "durability" integer, "bonusHp" integer, "damageReduce" integer, "runSpeed" float, "MadnessRegen" float,
  "GetExp" integer, "SupplyType" integer);

INSERT INTO "ItemDataDB" VALUES
-- id, _typeItem, hand, itemType, damageType, attackType, attackRange, eat, health, damage, water, craftTime, equip, stack, targetLock, durability, bonusHp, damageReduce, runSpeed, MadnessRegen, GetExp, SupplyType
(165, 'Wood',                  0, 1, 0, 0, 0,  0,  0,  0,  0,  0, 0, 20, 0,   0,  0,  0, 0,   0,  1, 0),
(21,  'Stone',                 0, 1, 0, 0, 0,  0,  0,  0,  0,  0, 0, 20, 0,   0,  0,  0, 0,   0,  1, 0),
(80,  'Leaves',                0, 1, 0, 0, 0,  0,  0,  0,  0,  0, 0, 20, 0,   0,  0,  0, 0,   0,  1, 0),
(15,  'Rope',                  0, 1, 0, 0, 0,  0,  0,  0,  0,  3, 0, 20, 0,   0,  0,  0, 0,   0,  2, 0),
(18,  'Leather',               0, 1, 0, 0, 0,  0,  0,  0,  0,  0, 0, 20, 0,   0,  0,  0, 0,   0,  1, 0),
(19,  'Feather',               0, 1, 0, 0, 0,  0,  0,  0,  0,  0, 0, 20, 0,   0,  0,  0, 0,   0,  1, 0),
(87,  'Bone',                  0, 1, 0, 0, 0,  0,  0,  0,  0,  0, 0, 20, 0,   0,  0,  0, 0,   0,  1, 0),
(7,   'Meat',                  0, 4, 0, 0, 0, 10, -2,  0,  0,  0, 0, 20, 0,   0,  0,  0, 0,   0,  1, 0),
(8,   'RoastedMeat',           0, 4, 0, 0, 0, 30,  5,  0,  0, 10, 0, 20, 0,   0,  0,  0, 0,   0,  2, 0),
(9,   'Banana',                0, 4, 0, 0, 0, 15,  0,  0,  5,  0, 0, 20, 0,   0,  0,  0, 0,   0,  1, 0),
(11,  'Fish',                  0, 4, 0, 0, 0,  8,  0,  0,  0,  0, 0, 20, 0,   0,  0,  0, 0,   0,  1, 0),
(35,  'Coconut',               0, 4, 0, 0, 0,  5,  0,  0, 20,  0, 0, 20, 0,   0,  0,  0, 0,   0,  1, 0),
(25,  'FreshWater',            0, 4, 0, 0, 0,  0,  0,  0, 30,  0, 0, 20, 0,   0,  0,  0, 0,   0,  1, 0),
(24,  'BadWater',              0, 4, 0, 0, 0,  0, -5,  0, 15,  0, 0, 20, 0,   0,  0,  0, 0,   0,  1, 0),
(155, 'Relagzin',              0, 4, 0, 0, 0, 20, 10,  0, 10,  0, 0, 20, 0,   0,  0,  0, 0,  30,  1, 0),
(199, 'Medicine1',             0, 4, 0, 0, 0,  0, 40,  0,  0,  0, 0, 20, 0,   0,  0,  0, 0,   0,  1, 0),
(198, 'PetFeed',               0, 4, 0, 0, 0, 50,  0,  0,  0,  0, 0, 20, 0,   0,  0,  0, 0,   0,  1, 0),
(154, 'AutoFeed',              0, 4, 0, 0, 0, 25,  0,  0,  0,  0, 0, 20, 0,   0,  0,  0, 0,   0,  1, 0),
(1,   'MakeshiftStoneAxe',     0, 3, 2, 1, 2,  0,  0, 20,  0,  5, 0,  1, 0, 100,  0,  0, 0,   0,  5, 0),
(3,   'MakeshiftStonePickaxe', 0, 3, 3, 1, 2,  0,  0, 20,  0,  5, 0,  1, 0, 100,  0,  0, 0,   0,  5, 0),
(4,   'MakeshiftStoneSpear',   0, 3, 1, 4, 3,  0,  0, 25,  0,  5, 0,  1, 0,  80,  0,  0, 0,   0,  5, 0),
(74,  'MakeshiftStoneKnife',   0, 3, 1, 1, 2,  0,  0, 15,  0,  5, 0,  1, 0,  80,  0,  0, 0,   0,  5, 0),
(72,  'MakeshiftStoneMachete', 0, 3, 2, 1, 2,  0,  0, 15,  0,  5, 0,  1, 0,  80,  0,  0, 0,   0,  5, 0),
(70,  'MakeshiftWoodenMace',   0, 3, 1, 1, 2,  0,  0, 18,  0,  5, 0,  1, 0,  80,  0,  0, 0,   0,  5, 0),
(2,   'MakeshiftWoodenBow',    0, 3, 1, 2, 30, 0,  0, 30,  0,  5, 0,  1, 0,  60,  0,  0, 0,   0,  5, 0),
(100, 'MakeshiftBoneKnife',    0, 3, 1, 1, 2,  0,  0, 25,  0,  8, 0,  1, 0, 120,  0,  0, 0,   0,  8, 0),
(101, 'MakeshiftBoneAxe',      0, 3, 2, 1, 2,  0,  0, 30,  0,  8, 0,  1, 0, 150,  0,  0, 0,   0,  8, 0),
(102, 'MakeshiftBonePickaxe',  0, 3, 3, 1, 2,  0,  0, 30,  0,  8, 0,  1, 0, 150,  0,  0, 0,   0,  8, 0),
(103, 'MakeshiftBoneMachete',  0, 3, 2, 1, 2,  0,  0, 25,  0,  8, 0,  1, 0, 120,  0,  0, 0,   0,  8, 0),
(106, 'MakeshiftBoneSpear',    0, 3, 1, 4, 3,  0,  0, 35,  0,  8, 0,  1, 0, 120,  0,  0, 0,   0,  8, 0),
(107, 'MakeshiftBoneBow',      0, 3, 1, 2, 35, 0,  0, 40,  0,  8, 0,  1, 0, 100,  0,  0, 0,   0,  8, 0),
(71,  'MakeshiftBoneMace',     0, 3, 1, 1, 2,  0,  0, 28,  0,  8, 0,  1, 0, 120,  0,  0, 0,   0,  8, 0),
(5,   'Torch',                 0, 3, 0, 5, 2,  0,  0,  5,  0,  3, 0,  1, 0,  50,  0,  0, 0,   0,  2, 0),
(28,  'Bucket',                0, 3, 0, 6, 2,  0,  0,  0,  0,  5, 0,  1, 0,  20,  0,  0, 0,   0,  3, 0),
(86,  'CaneFishingRod',        0, 3, 0, 3, 8,  0,  0,  0,  0,  5, 0,  1, 0,  30,  0,  0, 0,   0,  3, 0),
(125, 'RupertCoconut',         0, 3, 0, 7, 5,  0,  0,  0,  0,  0, 0,  1, 0, 100,  0,  0, 0,   0,  0, 0),
(22,  'MakeshiftWoodenArrows', 0, 7, 1, 0, 0,  0,  0, 10,  0,  3, 6, 20, 0, 100,  0,  0, 0,   0,  2, 1),
(16,  'Hook',                  0, 7, 0, 0, 0,  0,  0,  0,  0,  3, 6, 20, 0, 100,  0,  0, 0,   0,  2, 2),
(126, 'LeatherHat',            0, 2, 0, 0, 0,  0,  0,  0,  0,  8, 1,  1, 0, 100,  5,  5, 0,   0,  5, 0),
(59,  'LeatherSuit',           0, 2, 0, 0, 0,  0,  0,  0,  0, 10, 4,  1, 0, 100, 10, 10, 0,   0,  5, 0),
(128, 'LeatherBoots',          0, 2, 0, 0, 0,  0,  0,  0,  0,  8, 3,  1, 0, 100,  0,  3, 0.1, 0,  5, 0),
(37,  'WoodenFoundation',      0, 5, 0, 0, 0,  0,  0,  0,  0,  5, 0, 20, 0,   0,  0,  0, 0,   0,  5, 0),
(38,  'WoodenFloor',           0, 5, 0, 0, 0,  0,  0,  0,  0,  5, 0, 20, 0,   0,  0,  0, 0,   0,  5, 0),
(40,  'WoodenWall',            0, 5, 0, 0, 0,  0,  0,  0,  0,  5, 0, 20, 0,   0,  0,  0, 0,   0,  5, 0),
(34,  'Bed',                   0, 5, 0, 0, 0,  0,  0,  0,  0, 10, 0, 20, 0,   0,  0,  0, 0,   0, 10, 0),
(96,  'WorkTable',             0, 5, 0, 0, 0,  0,  0,  0,  0, 10, 0, 20, 0,   0,  0,  0, 0,   0, 10, 0),
(97,  'CookingFire',           0, 5, 0, 0, 0,  0,  0,  0,  0, 10, 0, 20, 0,   0,  0,  0, 0,   0, 10, 0),
(98,  'StoneCutter',           0, 5, 0, 0, 0,  0,  0,  0,  0, 10, 0, 20, 0,   0,  0,  0, 0,   0, 10, 0),
(99,  'Smithy',                0, 5, 0, 0, 0,  0,  0,  0,  0, 10, 0, 20, 0,   0,  0,  0, 0,   0, 10, 0),
(200, 'CaneChest',             0, 5, 0, 0, 0,  0,  0,  0,  0, 10, 0, 20, 0,   0,  0,  0, 0,   0,  5, 0);

-- IsCanAttack: 0 or 1 attacks, 2 never attacks.
CREATE TABLE "AnimalData_DB" ("id" integer, "name" varchar, "health" integer, "baseSpeed" float, "runSpeed" float,
  "addSpeed" float, "ternSpeed" float, "IsCanAttack" integer, "AttackRate" float, "DamageScore" integer,
  "attackDistance" float, "AttackDistanceBonus" float, "ReactionDistance" float, "growHpPerSec" integer,
  "lifeTime" integer, "flockCount" integer, "attackRadius" float, "spawnChance" float, "NestSize" float, "SpawnTime" float);

INSERT INTO "AnimalData_DB" VALUES
-- id, name, health, baseSpeed, runSpeed, addSpeed, ternSpeed, IsCanAttack, AttackRate, DamageScore, attackDistance, AttackDistanceBonus, ReactionDistance, growHpPerSec, lifeTime, flockCount, attackRadius, spawnChance, NestSize, SpawnTime
(1, 'Boar', 100, 1.5, 4, 1.2, 120, 1, 1.5, 8, 1.5, 0.5, 12, 1, 600, 3, 1.5, 1, 5, 60),
(2, 'Deer', 80,  1.5, 6, 1.5, 120, 2, 0,   0, 1,   0,   15, 1, 600, 2, 1,   1, 5, 60);

-- Read by DataService.WriteAll (XMLCreating's "set") for the stack info it writes; empty here.
CREATE TABLE "InventoryDB_Record" ("id" integer primary key not null, "name" varchar, "count" integer,
  "durability" integer, "pickuped" integer, "RecoveryTime" datetime, "StackInfo" varchar, "LockCount" integer);
