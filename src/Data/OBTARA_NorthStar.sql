-- The SQLite schema that stands in for the SQL Server database of OBTARA_NorthStarEntities.
-- sqlite3 OBTARA_NorthStar.db < OBTARA_NorthStar.sql makes the database file that App.config names.

CREATE TABLE NS_Account (
    AccountNo int NOT NULL PRIMARY KEY,
    UserName nvarchar,
    CreateDate datetime NOT NULL,
    UserKind int,
    Password nvarchar,
    UserKindName nvarchar
);

CREATE TABLE NS_AccountParent (
    ID int NOT NULL PRIMARY KEY,
    AccountNo int NOT NULL,
    StepStypeID int NOT NULL,
    StepID int NOT NULL,
    AddTime datetime
);

CREATE TABLE NS_Barcode (
    Barcode nvarchar NOT NULL PRIMARY KEY,
    OrderNo nvarchar,
    StepTypeID int,
    StepNodeID int,
    CreateDate datetime NOT NULL,
    ProductionStartDate datetime,
    ProductionEndDate datetime
);

CREATE TABLE NS_Device (
    DeviceNo int NOT NULL PRIMARY KEY,
    Barcode nvarchar,
    DeviceStepType int NOT NULL,
    DeviceBindStepValue int NOT NULL,
    DeviceBindStepValueName nvarchar,
    DeviceMsg nvarchar,
    DeviceMsgStatus int NOT NULL,
    OperateStatus int NOT NULL,
    CreateDate datetime NOT NULL,
    isBatch bit
);

CREATE TABLE NS_DevicePermission (
    ID int NOT NULL PRIMARY KEY,
    DeviceNo int NOT NULL,
    StepTypeID int NOT NULL,
    StepTypeName nvarchar,
    StepID int NOT NULL,
    StepName nvarchar
);

CREATE TABLE NS_Error (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    ErrorOrderNo nvarchar,
    ErrorBarcode nvarchar,
    ErrorStepTypeID int NOT NULL,
    ErrorStepID int NOT NULL,
    ErrorUser nvarchar,
    ErrorContent nvarchar,
    ErrorState int NOT NULL,
    ErrorDataCreate datetime,
    ScanDataAdd datetime,
    ScanDataEnd datetime,
    ScanCount int NOT NULL,
    ShelvedDateAdd datetime,
    ShelvedDateEnd datetime,
    ErrorMainMark bit
);

CREATE TABLE NS_Info (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Barcode nvarchar,
    StepTypeID int NOT NULL,
    StepID int NOT NULL,
    MsgTitle nvarchar,
    MsgContent nvarchar,
    UserName nvarchar,
    Statue int NOT NULL,
    CreateDate datetime NOT NULL
);

CREATE TABLE NS_Operate (
    ID int NOT NULL PRIMARY KEY,
    Barcode nvarchar,
    StepTypeID int NOT NULL,
    StepTypeName nvarchar,
    StepID int NOT NULL,
    StepName nvarchar,
    OperateStartDate datetime,
    OperateEndDate datetime,
    OperateUser nvarchar,
    TransportCreate datetime,
    TransportEndDate datetime,
    TransporUser nvarchar,
    IsUpdateOrder bit NOT NULL,
    UpdateOrderContent nvarchar,
    GroupID int,
    GroupStepTime int,
    IsCheckBefore bit NOT NULL
);

CREATE TABLE NS_Orders (
    OrderNo nvarchar NOT NULL PRIMARY KEY,
    StepTypeID int NOT NULL,
    StepTypeName nvarchar,
    StepNodeID int NOT NULL,
    StepNodeName nvarchar,
    Quantity int NOT NULL,
    ProducedQty int NOT NULL,
    RemainingQty int NOT NULL,
    OrderReleaesStatus bit NOT NULL,
    CreateDate datetime NOT NULL,
    OrderStartDate datetime,
    OrderEndDate datetime
);

CREATE TABLE NS_Patrol (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    AccountNo nvarchar,
    ToLocation nvarchar,
    PatrolStatus int NOT NULL,
    CreateDate datetime NOT NULL
);

CREATE TABLE NS_Photo (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    DeviceNo nvarchar,
    ImageName nvarchar,
    ImagePath nvarchar,
    CreateDate datetime NOT NULL
);

CREATE TABLE NS_Step (
    ID int NOT NULL PRIMARY KEY,
    StepTypeID int NOT NULL,
    StepTypeName nvarchar,
    StepID int NOT NULL,
    StepName nvarchar,
    StepTime int NOT NULL,
    IsConcurrency bit NOT NULL,
    IsTransport bit NOT NULL,
    IsCheckProcess bit NOT NULL,
    IsBatch bit NOT NULL,
    IsScanOnce bit NOT NULL,
    CreateDate datetime NOT NULL
);

CREATE TABLE NS_StepType (
    ID int NOT NULL PRIMARY KEY,
    StepName nvarchar,
    StepNodeID int NOT NULL
);
-- One row per NS_Operate row; the dates as text, TimeSap and TranTimeSap the whole minutes of
-- operating and of transport, NULL while that phase is open.
CREATE VIEW View_Operate AS
SELECT ID, Barcode, StepTypeID, StepTypeName, StepID, StepName,
    CAST(OperateStartDate AS TEXT) AS OperateStartDate,
    CAST(OperateEndDate AS TEXT) AS OperateEndDate,
    CAST((strftime('%s', OperateEndDate) - strftime('%s', OperateStartDate)) / 60 AS TEXT) AS TimeSap,
    CAST(TransportCreate AS TEXT) AS TransportCreate,
    CAST(TransportEndDate AS TEXT) AS TransportEndDate,
    CAST((strftime('%s', TransportEndDate) - strftime('%s', TransportCreate)) / 60 AS TEXT) AS TranTimeSap,
    OperateUser, TransporUser, IsUpdateOrder
FROM NS_Operate;

-- One row per NS_Operate row not yet finished. Barcode is the operate's barcode, '_' and its
-- StepID; BarcodeError the plain barcode; permission the StepTypeID, '_' and StepID that a
-- device builds from its NS_DevicePermission rows.
CREATE VIEW View_Remaining AS
SELECT o.ID, o.Barcode || '_' || o.StepID AS Barcode, o.Barcode AS BarcodeError,
    o.OperateStartDate, o.OperateEndDate, o.StepTypeName, o.StepName, o.StepTypeID, o.StepID,
    o.IsCheckBefore, o.StepTypeID || '_' || o.StepID AS permission, b.OrderNo
FROM NS_Operate o LEFT JOIN NS_Barcode b ON b.Barcode = o.Barcode
WHERE o.OperateEndDate IS NULL;
