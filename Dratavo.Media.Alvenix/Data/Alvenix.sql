-- The bundled player database (version 300), built into Alvenix.db3 by the project file with sqlite3.
-- Made-up players. Column names are those the models map; "id" is the key DataParser's upsert matches on.
BEGIN TRANSACTION;
CREATE TABLE "ut17players_ut17league" ("id" integer PRIMARY KEY, "league_id" integer, "name" varchar(100));
CREATE TABLE "ut17players_ut17nation" ("id" integer PRIMARY KEY, "nation_id" integer, "name" varchar(100));
CREATE TABLE "ut17players_ut17club" ("id" integer PRIMARY KEY, "club_id" integer, "name" varchar(100), "rgb" varchar(20), "league" integer REFERENCES "ut17players_ut17league" ("id"));
CREATE TABLE "ut17players_ut17player" (
  "id" integer PRIMARY KEY,
  "player_id" integer,
  "first_name" varchar(100),
  "last_name" varchar(100),
  "short_name" varchar(100),
  "full_name" varchar(100),
  "slug" varchar(100),
  "not_in_packs" varchar(100),
  "height" integer,
  "birthdate" varchar(100),
  "foot" varchar(100),
  "skill_moves" integer,
  "weak_foot_skill" integer,
  "revision_id" integer,
  "revision_type" varchar(100),
  "revision_source" varchar(100),
  "rating" integer,
  "position" varchar(100),
  "attacking_work_rate" integer,
  "defending_work_rate" integer,
  "attr1" integer,
  "attr2" integer,
  "attr3" integer,
  "attr4" integer,
  "attr5" integer,
  "attr6" integer,
  "rare" varchar(100),
  "alt_image" varchar(100),
  "created" datetime,
  "def_id" integer,
  "attacker_stats" integer,
  "creator_stats" integer,
  "defender_stats" integer,
  "beast_stats" integer,
  "heading_stats" integer,
  "club" integer REFERENCES "ut17players_ut17club" ("id"),
  "league" integer REFERENCES "ut17players_ut17league" ("id"),
  "nation" integer REFERENCES "ut17players_ut17nation" ("id"),
  "acceleration" integer,
  "sprintspeed" integer,
  "positioning" integer,
  "finishing" integer,
  "shotpower" integer,
  "longshots" integer,
  "volleys" integer,
  "penalties" integer,
  "vision" integer,
  "crossing" integer,
  "freekickaccuracy" integer,
  "shortpassing" integer,
  "longpassing" integer,
  "curve" integer,
  "agility" integer,
  "balance" integer,
  "reactions" integer,
  "ballcontrol" integer,
  "dribbling" integer,
  "interceptions" integer,
  "headingaccuracy" integer,
  "marking" integer,
  "standingtackle" integer,
  "slidingtackle" integer,
  "jumping" integer,
  "stamina" integer,
  "strength" integer,
  "aggression" integer);
CREATE INDEX "ut17players_ut17player_player_id" ON "ut17players_ut17player" ("player_id");

INSERT INTO "ut17players_ut17league" VALUES (1, 13, 'Albion Premier League');
INSERT INTO "ut17players_ut17league" VALUES (2, 53, 'Liga Solaria');
INSERT INTO "ut17players_ut17league" VALUES (3, 19, 'Rheinland Liga');
INSERT INTO "ut17players_ut17league" VALUES (4, 2118, 'Legends');
INSERT INTO "ut17players_ut17nation" VALUES (1, 14, 'England');
INSERT INTO "ut17players_ut17nation" VALUES (2, 45, 'Spain');
INSERT INTO "ut17players_ut17nation" VALUES (3, 21, 'Germany');
INSERT INTO "ut17players_ut17nation" VALUES (4, 18, 'France');
INSERT INTO "ut17players_ut17nation" VALUES (5, 54, 'Brazil');
INSERT INTO "ut17players_ut17nation" VALUES (6, 52, 'Argentina');
INSERT INTO "ut17players_ut17nation" VALUES (7, 34, 'Netherlands');
INSERT INTO "ut17players_ut17club" VALUES (1, 1001, 'Northbridge United', '200,16,46', 1);
INSERT INTO "ut17players_ut17club" VALUES (2, 1002, 'Kingsport City', '108,171,221', 1);
INSERT INTO "ut17players_ut17club" VALUES (3, 1003, 'Harbourside Rovers', '0,51,153', 1);
INSERT INTO "ut17players_ut17club" VALUES (4, 2001, 'Real Costa Verde', '255,255,255', 2);
INSERT INTO "ut17players_ut17club" VALUES (5, 2002, 'Atlético Sierra', '203,53,36', 2);
INSERT INTO "ut17players_ut17club" VALUES (6, 3001, 'FC Rheinstadt', '220,5,45', 3);
INSERT INTO "ut17players_ut17club" VALUES (7, 3002, 'Borussia Waldberg', '253,225,0', 3);
INSERT INTO "ut17players_ut17club" VALUES (8, 112658, 'Legends', '212,175,55', 4);

INSERT INTO "ut17players_ut17player" (id, player_id, first_name, last_name, short_name, full_name, slug, not_in_packs, height, birthdate, foot, skill_moves, weak_foot_skill, revision_id, revision_type, revision_source, rating, position, attacking_work_rate, defending_work_rate, attr1, attr2, attr3, attr4, attr5, attr6, rare, alt_image, created, def_id, attacker_stats, creator_stats, defender_stats, beast_stats, heading_stats, club, league, nation, acceleration, sprintspeed, positioning, finishing, shotpower, longshots, volleys, penalties, vision, crossing, freekickaccuracy, shortpassing, longpassing, curve, agility, balance, reactions, ballcontrol, dribbling, interceptions, headingaccuracy, marking, standingtackle, slidingtackle, jumping, stamina, strength, aggression) VALUES
(1, 200001, 'Oliver', 'Bennett', 'Bennett', 'Oliver Bennett', 'oliver-bennett', 'False', 192, '1990-03-14', 'Right', 1, 4, 1, 'NIF', 'Base', 84, 'GK', 1, 2, 86, 83, 79, 87, 54, 82, 'True', 'False', '2016-09-21 12:00:00', 200001, 84, 82, 61, 76, 54, 1, 1, 1, 38, 36, 42, 40, 38, 45, 43, 41, 46, 44, 42, 49, 47, 45, 50, 48, 87, 44, 51, 54, 52, 50, 48, 55, 58, 56, 54, 52),
(2, 200002, 'Jack', 'Whitfield', 'Whitfield', 'Jack Whitfield', 'jack-whitfield', 'False', 178, '1993-07-02', 'Left', 1, 2, 1, 'NIF', 'Base', 78, 'LB', 2, 1, 84, 50, 75, 75, 78, 77, 'False', 'False', '2016-09-21 12:00:00', 200002, 64, 77, 77, 79, 79, 1, 1, 1, 86, 84, 53, 51, 49, 47, 54, 52, 79, 77, 75, 73, 71, 78, 71, 78, 76, 74, 72, 75, 82, 80, 78, 76, 75, 73, 80, 78),
(3, 200003, 'Harry', 'Caldwell', 'Caldwell', 'Harry Caldwell', 'harry-caldwell', 'False', 190, '1991-11-23', 'Right', 1, 5, 1, 'NIF', 'Base', 82, 'CB', 0, 0, 66, 41, 61, 61, 84, 85, 'True', 'False', '2016-09-21 12:00:00', 200003, 52, 62, 84, 80, 83, 1, 1, 1, 62, 69, 38, 45, 43, 41, 39, 37, 59, 57, 64, 62, 60, 58, 60, 58, 65, 63, 61, 84, 82, 80, 87, 85, 86, 84, 82, 89),
(4, 200004, 'Mathieu', 'Lefèvre', 'Lefèvre', 'Mathieu Lefèvre', 'mathieu-lefevre', 'False', 187, '1992-01-30', 'Left', 5, 3, 1, 'NIF', 'Base', 80, 'CB', 1, 2, 66, 41, 61, 61, 84, 85, 'True', 'False', '2016-09-21 12:00:00', 200004, 52, 62, 84, 80, 86, 2, 1, 4, 65, 63, 41, 39, 37, 44, 42, 40, 62, 60, 58, 65, 63, 61, 63, 61, 59, 57, 64, 87, 85, 83, 81, 88, 89, 87, 85, 83),
(5, 200005, 'Daniel', 'Okafor', 'Okafor', 'Daniel Okafor', 'daniel-okafor', 'False', 181, '1995-05-09', 'Right', 2, 1, 1, 'NIF', 'Base', 76, 'RB', 2, 1, 78, 44, 69, 69, 72, 71, 'False', 'False', '2016-09-21 12:00:00', 200005, 58, 71, 71, 73, 73, 2, 1, 1, 80, 78, 47, 45, 43, 41, 48, 46, 73, 71, 69, 67, 65, 72, 65, 72, 70, 68, 66, 69, 76, 74, 72, 70, 69, 67, 74, 72),
(6, 200006, 'Théo', 'Girard', 'Girard', 'Théo Girard', 'theo-girard', 'False', 175, '1996-08-17', 'Left', 1, 4, 1, 'NIF', 'Base', 79, 'LM', 0, 0, 85, 74, 79, 82, 49, 69, 'True', 'False', '2016-09-21 12:00:00', 200006, 78, 81, 54, 68, 57, 2, 1, 4, 81, 88, 71, 78, 76, 74, 72, 70, 77, 75, 82, 80, 78, 76, 81, 79, 86, 84, 82, 49, 47, 45, 52, 50, 70, 68, 66, 73),
(7, 200007, 'James', 'Holloway', 'Holloway', 'James Holloway', 'james-holloway', 'False', 180, '1992-04-05', 'Right', 1, 2, 1, 'NIF', 'Base', 83, 'CM', 1, 2, 80, 80, 88, 85, 75, 83, 'True', 'False', '2016-09-21 12:00:00', 200007, 81, 85, 77, 80, 80, 1, 1, 1, 79, 77, 80, 78, 76, 83, 81, 79, 89, 87, 85, 92, 90, 88, 87, 85, 83, 81, 88, 78, 76, 74, 72, 79, 87, 85, 83, 81),
(8, 200008, 'Lukas', 'Müller', 'Müller', 'Lukas Müller', 'lukas-muller', 'False', 183, '1994-12-11', 'Right', 1, 5, 1, 'NIF', 'Base', 77, 'CM', 2, 1, 71, 71, 79, 76, 66, 74, 'False', 'False', '2016-09-21 12:00:00', 200008, 72, 76, 68, 71, 72, 3, 1, 3, 73, 71, 74, 72, 70, 68, 75, 73, 83, 81, 79, 77, 75, 82, 72, 79, 77, 75, 73, 63, 70, 68, 66, 64, 72, 70, 77, 75),
(9, 200009, 'Ryan', 'Ashdown', 'Ashdown', 'Ryan Ashdown', 'ryan-ashdown', 'False', 177, '1997-02-26', 'Right', 2, 3, 1, 'NIF', 'Base', 72, 'RM', 0, 0, 79, 68, 73, 76, 43, 63, 'True', 'False', '2016-09-21 12:00:00', 200009, 72, 75, 48, 62, 51, 3, 1, 1, 75, 82, 65, 72, 70, 68, 66, 64, 71, 69, 76, 74, 72, 70, 75, 73, 80, 78, 76, 43, 41, 39, 46, 44, 64, 62, 60, 67),
(10, 200010, 'Marcus', 'Reed', 'Reed', 'Marcus Reed', 'marcus-reed', 'False', 185, '1991-06-19', 'Right', 3, 1, 1, 'NIF', 'Base', 87, 'ST', 1, 2, 88, 90, 77, 87, 40, 85, 'True', 'False', '2016-09-21 12:00:00', 200010, 88, 82, 51, 74, 64, 1, 1, 1, 87, 85, 90, 88, 86, 93, 91, 89, 78, 76, 74, 81, 79, 77, 89, 87, 85, 83, 90, 43, 41, 39, 37, 44, 89, 87, 85, 83),
(11, 200011, 'Diego', 'Gómez', 'Gómez', 'Diego Gómez', 'diego-gomez', 'False', 176, '1990-09-03', 'Left', 2, 4, 1, 'NIF', 'Base', 85, 'ST', 2, 1, 88, 90, 77, 87, 40, 85, 'True', 'False', '2016-09-21 12:00:00', 200011, 88, 82, 51, 74, 64, 2, 1, 6, 90, 88, 93, 91, 89, 87, 94, 92, 81, 79, 77, 75, 73, 80, 83, 90, 88, 86, 84, 37, 44, 42, 40, 38, 83, 81, 88, 86),
(12, 200012, 'Sam', 'Porter', 'Porter', 'Sam Porter', 'sam-porter', 'False', 172, '1998-10-21', 'Left', 1, 2, 1, 'NIF', 'Base', 68, 'LW', 0, 0, 78, 70, 67, 75, 22, 58, 'False', 'False', '2016-09-21 12:00:00', 200012, 73, 71, 31, 54, 38, 3, 1, 1, 74, 81, 67, 74, 72, 70, 68, 66, 65, 63, 70, 68, 66, 64, 74, 72, 79, 77, 75, 22, 20, 20, 25, 23, 59, 57, 55, 62),
(13, 200013, 'Tomás', 'Álvarez', 'Álvarez', 'Tomás Álvarez', 'tomas-alvarez', 'False', 170, '1993-03-08', 'Left', 5, 5, 1, 'NIF', 'Base', 81, 'RW', 1, 2, 88, 80, 77, 85, 32, 68, 'True', 'False', '2016-09-21 12:00:00', 200013, 83, 81, 41, 64, 51, 1, 1, 2, 87, 85, 80, 78, 76, 83, 81, 79, 78, 76, 74, 81, 79, 77, 87, 85, 83, 81, 88, 35, 33, 31, 29, 36, 72, 70, 68, 66),
(14, 200014, 'Ben', 'Clarke', 'Clarke', 'Ben Clarke', 'ben-clarke', 'False', 188, '1999-01-15', 'Right', 2, 3, 1, 'NIF', 'Base', 62, 'CB', 2, 1, 48, 23, 43, 43, 66, 67, 'False', 'False', '2016-09-21 12:00:00', 200014, 34, 44, 66, 62, 68, 3, 1, 1, 50, 48, 26, 24, 22, 20, 27, 25, 47, 45, 43, 41, 39, 46, 39, 46, 44, 42, 40, 63, 70, 68, 66, 64, 65, 63, 70, 68),
(15, 200015, 'Tom', 'Fletcher', 'Fletcher', 'Tom Fletcher', 'tom-fletcher', 'False', 189, '2000-07-27', 'Right', 4, 1, 1, 'NIF', 'Base', 58, 'GK', 0, 0, 58, 55, 51, 59, 26, 54, 'True', 'False', '2016-09-21 12:00:00', 200015, 56, 54, 33, 48, 25, 3, 1, 1, 20, 23, 20, 24, 22, 20, 20, 20, 20, 20, 23, 21, 20, 20, 21, 20, 59, 24, 22, 25, 23, 21, 28, 26, 29, 27, 25, 32),
(16, 200016, 'Álvaro', 'Martínez', 'Martínez', 'Álvaro Martínez', 'alvaro-martinez', 'False', 174, '1989-05-22', 'Right', 5, 4, 1, 'NIF', 'Base', 88, 'CAM', 1, 2, 88, 88, 91, 93, 48, 73, 'True', 'False', '2016-09-21 12:00:00', 200016, 89, 90, 54, 70, 62, 4, 2, 2, 87, 85, 88, 86, 84, 91, 89, 87, 92, 90, 88, 95, 93, 91, 95, 93, 91, 89, 96, 51, 49, 47, 45, 52, 77, 75, 73, 71),
(17, 200017, 'Sergio', 'Navarro', 'Navarro', 'Sergio Navarro', 'sergio-navarro', 'False', 186, '1988-10-30', 'Right', 2, 2, 1, 'NIF', 'Base', 84, 'CDM', 2, 1, 76, 71, 84, 81, 88, 89, 'True', 'False', '2016-09-21 12:00:00', 200017, 74, 81, 88, 85, 90, 4, 2, 2, 78, 76, 74, 72, 70, 68, 75, 73, 88, 86, 84, 82, 80, 87, 77, 84, 82, 80, 78, 85, 92, 90, 88, 86, 87, 85, 92, 90),
(18, 200018, 'João', 'Silva', 'João Silva', 'João Silva', 'joao-silva', 'False', 176, '1995-09-12', 'Right', 3, 5, 1, 'NIF', 'Base', 74, 'RWB', 0, 0, 77, 43, 68, 68, 71, 70, 'True', 'False', '2016-09-21 12:00:00', 200018, 57, 70, 70, 72, 69, 5, 2, 5, 73, 80, 40, 47, 45, 43, 41, 39, 66, 64, 71, 69, 67, 65, 67, 65, 72, 70, 68, 71, 69, 67, 74, 72, 71, 69, 67, 74),
(19, 200019, 'Nicolás', 'Peña', 'Peña', 'Nicolás Peña', 'nicolas-pena', 'False', 173, '1997-04-04', 'Left', 5, 3, 1, 'NIF', 'Base', 70, 'LF', 1, 2, 79, 71, 68, 76, 23, 59, 'False', 'False', '2016-09-21 12:00:00', 200019, 74, 72, 32, 55, 42, 5, 2, 6, 78, 76, 71, 69, 67, 74, 72, 70, 69, 67, 65, 72, 70, 68, 78, 76, 74, 72, 79, 26, 24, 22, 20, 27, 63, 61, 59, 57),
(20, 200020, 'Iker', 'Ibáñez', 'Ibáñez', 'Iker Ibáñez', 'iker-ibanez', 'False', 179, '1999-11-18', 'Right', 5, 1, 1, 'NIF', 'Base', 64, 'CF', 2, 1, 65, 67, 54, 64, 20, 62, 'False', 'False', '2016-09-21 12:00:00', 200020, 65, 59, 30, 52, 43, 5, 2, 2, 67, 65, 70, 68, 66, 64, 71, 69, 58, 56, 54, 52, 50, 57, 60, 67, 65, 63, 61, 20, 24, 22, 20, 20, 60, 58, 65, 63),
(21, 200021, 'Jonas', 'Weiß', 'Weiß', 'Jonas Weiß', 'jonas-weiss', 'False', 181, '1998-02-13', 'Right', 3, 4, 1, 'NIF', 'Base', 66, 'RF', 0, 0, 74, 66, 63, 71, 20, 54, 'False', 'False', '2016-09-21 12:00:00', 200021, 69, 67, 28, 50, 36, 6, 3, 3, 70, 77, 63, 70, 68, 66, 64, 62, 61, 59, 66, 64, 62, 60, 70, 68, 75, 73, 71, 20, 20, 20, 23, 21, 55, 53, 51, 58),
(22, 200022, 'Felix', 'Schröder', 'Schröder', 'Felix Schröder', 'felix-schroder', 'False', 179, '1996-06-06', 'Left', 4, 2, 1, 'NIF', 'Base', 71, 'LWB', 1, 2, 77, 43, 68, 68, 71, 70, 'True', 'False', '2016-09-21 12:00:00', 200022, 57, 70, 70, 72, 72, 7, 3, 3, 76, 74, 43, 41, 39, 46, 44, 42, 69, 67, 65, 72, 70, 68, 70, 68, 66, 64, 71, 74, 72, 70, 68, 75, 74, 72, 70, 68),
(23, 200023, 'Daan', 'de Vries', 'de Vries', 'Daan de Vries', 'daan-de-vries', 'False', 191, '1993-08-29', 'Right', 3, 5, 1, 'NIF', 'Base', 79, 'CB', 2, 1, 63, 38, 58, 58, 81, 82, 'True', 'False', '2016-09-21 12:00:00', 200023, 49, 59, 81, 77, 83, 6, 3, 7, 65, 63, 41, 39, 37, 35, 42, 40, 62, 60, 58, 56, 54, 61, 54, 61, 59, 57, 55, 78, 85, 83, 81, 79, 80, 78, 85, 83),
(24, 200024, 'Niklas', 'Brandt', 'Brandt', 'Niklas Brandt', 'niklas-brandt', 'False', 184, '2000-03-01', 'Right', 5, 3, 1, 'NIF', 'Base', 60, 'ST', 0, 0, 64, 66, 53, 63, 20, 61, 'True', 'False', '2016-09-21 12:00:00', 200024, 64, 58, 30, 51, 40, 7, 3, 3, 60, 67, 63, 70, 68, 66, 64, 62, 51, 49, 56, 54, 52, 50, 62, 60, 67, 65, 63, 20, 20, 20, 23, 21, 62, 60, 58, 65),
(25, 200025, 'Rafael', 'Moreira', 'Moreira', 'Rafael Moreira', 'rafael-moreira', 'True', 178, '1972-06-29', 'Right', 4, 1, 3, 'Legend', 'Legends', 93, 'CAM', 1, 2, 91, 91, 94, 96, 51, 76, 'True', 'False', '2016-09-21 12:00:00', 53200025, 92, 93, 57, 73, 65, 8, 4, 5, 90, 88, 91, 89, 87, 94, 92, 90, 95, 93, 91, 98, 96, 94, 98, 96, 94, 92, 99, 54, 52, 50, 48, 55, 80, 78, 76, 74),
(26, 200026, 'Hendrik', 'Jansen', 'Jansen', 'Hendrik Jansen', 'hendrik-jansen', 'True', 189, '1968-01-10', 'Right', 2, 4, 3, 'Legend', 'Legends', 90, 'CB', 2, 1, 75, 50, 70, 70, 93, 94, 'True', 'False', '2016-09-21 12:00:00', 53200026, 61, 71, 93, 89, 95, 8, 4, 7, 77, 75, 53, 51, 49, 47, 54, 52, 74, 72, 70, 68, 66, 73, 66, 73, 71, 69, 67, 90, 97, 95, 93, 91, 92, 90, 97, 95),
(27, 200007, 'James', 'Holloway', 'Holloway', 'James Holloway', 'james-holloway', 'False', 180, '1992-04-05', 'Right', 4, 2, 2, 'IF', 'Team of the Week', 86, 'CM', 0, 0, 83, 83, 91, 88, 78, 86, 'True', 'False', '2016-09-21 12:00:00', 52200007, 84, 88, 80, 83, 80, 1, 1, 1, 79, 86, 80, 87, 85, 83, 81, 79, 89, 87, 94, 92, 90, 88, 87, 85, 92, 90, 88, 78, 76, 74, 81, 79, 87, 85, 83, 90),
(28, 200010, 'Marcus', 'Reed', 'Reed', 'Marcus Reed', 'marcus-reed', 'False', 185, '1991-06-19', 'Right', 3, 5, 2, 'IF', 'Team of the Week', 89, 'ST', 1, 2, 91, 93, 80, 90, 43, 88, 'True', 'True', '2016-09-21 12:00:00', 52200010, 91, 85, 54, 77, 67, 1, 1, 1, 90, 88, 93, 91, 89, 96, 94, 92, 81, 79, 77, 84, 82, 80, 92, 90, 88, 86, 93, 46, 44, 42, 40, 47, 92, 90, 88, 86),
(29, 200024, 'Niklas', 'Brandt', 'Brandt', 'Niklas Brandt', 'niklas-brandt', 'False', 184, '2000-03-01', 'Right', 3, 3, 2, 'IF', 'Team of the Week', 68, 'ST', 2, 1, 72, 74, 61, 71, 24, 69, 'True', 'False', '2016-09-21 12:00:00', 52200024, 72, 66, 35, 58, 48, 7, 3, 3, 74, 72, 77, 75, 73, 71, 78, 76, 65, 63, 61, 59, 57, 64, 67, 74, 72, 70, 68, 21, 28, 26, 24, 22, 67, 65, 72, 70),
(30, 200008, 'Lukas', 'Müller', 'Müller', 'Lukas Müller', 'lukas-muller', 'False', 183, '1994-12-11', 'Right', 2, 1, 2, 'IF', 'Team of the Week', 81, 'CM', 0, 0, 74, 74, 82, 79, 69, 77, 'True', 'True', '2016-09-21 12:00:00', 52200008, 75, 79, 71, 74, 71, 3, 1, 3, 70, 77, 71, 78, 76, 74, 72, 70, 80, 78, 85, 83, 81, 79, 78, 76, 83, 81, 79, 69, 67, 65, 72, 70, 78, 76, 74, 81),
(31, 200015, 'Tom', 'Fletcher', 'Fletcher', 'Tom Fletcher', 'tom-fletcher', 'False', 189, '2000-07-27', 'Right', 5, 4, 2, 'IF', 'Team of the Week', 63, 'GK', 1, 2, 65, 62, 58, 66, 33, 61, 'True', 'False', '2016-09-21 12:00:00', 52200015, 63, 61, 40, 55, 33, 3, 1, 1, 20, 20, 21, 20, 20, 24, 22, 20, 25, 23, 21, 28, 26, 24, 29, 27, 66, 23, 30, 33, 31, 29, 27, 34, 37, 35, 33, 31);
COMMIT;
