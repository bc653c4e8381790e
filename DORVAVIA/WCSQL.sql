-- The card database's tables, run by SQLiteDB.CreateFile statement by statement.
-- Times are UTC text "yyyy-MM-dd HH:mm:ss.fff". LabelID is INT (read as Int32), bDelete BOOLEAN.
CREATE TABLE DbInfo (Version TEXT, DBType TEXT);
INSERT INTO DbInfo (Version) VALUES ('2.00');

-- A card: its label, its categories (the category IDs as one text) and whether it is recycled;
-- the tree panel counts the favourite and unchecked cards by Favorite and Status, and lists the unchecked ones.
CREATE TABLE Contact (ContactID TEXT PRIMARY KEY, LabelID INT, CategoryID TEXT, bDelete BOOLEAN DEFAULT 0, Favorite INT, Status INT);
-- One row per field of a card, FieldType being FieldID / 16.
CREATE TABLE Fields (ContactID TEXT, FieldType INT, FieldID INT, Value TEXT);
CREATE INDEX FieldsOfContact ON Fields (ContactID, FieldID);
-- One row per field with its card's row in front: the readers take the first seven columns by position.
CREATE VIEW CardView AS
    SELECT Contact.LabelID, Contact.CategoryID, Contact.bDelete, Fields.ContactID, Fields.FieldType, Fields.FieldID, Fields.Value, Contact.Status
    FROM Contact JOIN Fields ON Fields.ContactID = Contact.ContactID;

-- CategoryID and CategoryName come first: the trees read them as columns 0 and 1.
CREATE TABLE Category (CategoryID TEXT, CategoryName TEXT, LabelID INT, ParentID TEXT, CreateTime TEXT, ModifyTime TEXT);
CREATE TABLE SecretaryCategory (CategoryID TEXT, CategoryName TEXT, LabelID INT, ParentID TEXT, CreateTime TEXT, ModifyTime TEXT, CategorySHA1 TEXT);
CREATE TABLE SecretaryContact (ContactID TEXT, CategoryID TEXT, LabelID INT, bDelete BOOLEAN DEFAULT 0);

CREATE TABLE Accounts (AccountID TEXT, Name TEXT, Email TEXT);
-- The accounts a card is shared with, joined with "@#".
CREATE TABLE CardShareAccount (ContactID TEXT, ModifyTime TEXT, Name TEXT, AccountID TEXT);
CREATE TABLE CardWithCategory (ContactID TEXT, ModifyTime TEXT, CategoryID TEXT);
-- The change logs the sync reads: Action is a SyncAction, IsUpload an UploadType.
CREATE TABLE CardModifyAction (ContactID TEXT, ModifyTime TEXT, Action INT, IsUpload INT);
CREATE TABLE CategoryModifyAction (CategoryID TEXT, Action INT, ModifyTime TEXT);
