-- Recipes (read by CraftManager through DataService "_craft"): one row an ingredient.
-- Build: python3 -c "import sqlite3; c=sqlite3.connect('_craft'); c.executescript(open('_craft.sql').read()); c.commit()"
-- item_group is the workbench needed (GameItems.Workbench: 0 none, 1 WorkTable, 2 CookingFire), group_level its level.
CREATE TABLE "CraftRecord" ("item_id" integer, "res_id" integer, "res_count" integer, "player_level" integer,
  "item_group" integer, "group_level" integer);

INSERT INTO "CraftRecord" VALUES
-- item_id, res_id, res_count, player_level, item_group, group_level
(1,   165, 2, 0, 0, 0),  -- MakeshiftStoneAxe: Wood 2, Stone 1
(1,   21,  1, 0, 0, 0),
(3,   165, 2, 0, 0, 0),  -- MakeshiftStonePickaxe: Wood 2, Stone 2
(3,   21,  2, 0, 0, 0),
(5,   165, 1, 0, 0, 0),  -- Torch: Wood 1, Leaves 1
(5,   80,  1, 0, 0, 0),
(15,  80,  3, 0, 0, 0),  -- Rope: Leaves 3
(2,   165, 3, 1, 0, 0),  -- MakeshiftWoodenBow: Wood 3, Rope 1
(2,   15,  1, 1, 0, 0),
(22,  165, 1, 1, 0, 0),  -- MakeshiftWoodenArrows (10 a craft): Wood 1, Feather 1
(22,  19,  1, 1, 0, 0),
(28,  165, 3, 1, 0, 0),  -- Bucket: Wood 3
(37,  165, 5, 1, 0, 0),  -- WoodenFoundation: Wood 5
(40,  165, 4, 1, 0, 0),  -- WoodenWall: Wood 4
(97,  165, 3, 1, 0, 0),  -- CookingFire: Wood 3, Stone 3
(97,  21,  3, 1, 0, 0),
(96,  165, 6, 2, 0, 0),  -- WorkTable: Wood 6
(34,  165, 4, 2, 0, 0),  -- Bed: Wood 4, Leaves 4
(34,  80,  4, 2, 0, 0),
(200, 165, 5, 2, 0, 0),  -- CaneChest: Wood 5
(126, 18,  2, 2, 1, 1),  -- LeatherHat: Leather 2, at a WorkTable
(8,   7,   1, 0, 2, 1);  -- RoastedMeat: Meat 1, cooked at a CookingFire
