-- Creates the tables of the ConnectorForSQL2K8 model (ConnectorForSQL2K8.ssdl) on SQL Server 2008.
-- Run it once against the database named by the entity connection string, e.g.:
--   sqlcmd -S <server> -d <database> -i ConnectorForSQL2K8.sql
SET ANSI_NULLS ON;
SET QUOTED_IDENTIFIER ON;
GO

CREATE TABLE [dbo].[Accounts] (
    [Id] bigint IDENTITY(1,1) NOT NULL,
    [Name] nvarchar(200) NULL,
    [DisplayName] nvarchar(200) NULL,
    CONSTRAINT [PK_Accounts] PRIMARY KEY CLUSTERED ([Id])
);
GO

CREATE TABLE [dbo].[Users] (
    [Id] bigint IDENTITY(1,1) NOT NULL,
    [FirstName] nvarchar(100) NULL,
    [LastName] nvarchar(100) NULL,
    [EmailAddress] nvarchar(256) NOT NULL,
    [CultureName] nvarchar(20) NOT NULL,
    [AccessLevel] nvarchar(50) NOT NULL,
    [IsDisabled] bit NOT NULL,
    [ActivatedAt] datetime2 NULL,
    [CreatedAt] datetime2 NOT NULL,
    CONSTRAINT [PK_Users] PRIMARY KEY CLUSTERED ([Id])
);
GO

CREATE TABLE [dbo].[Credentials] (
    [Id] uniqueidentifier NOT NULL,
    [UserId] bigint NULL,
    [Login] nvarchar(256) NOT NULL,
    [Password] varbinary(max) NOT NULL,
    [CreatedAt] datetime2 NOT NULL,
    [RevokedAt] datetime2 NULL,
    CONSTRAINT [PK_Credentials] PRIMARY KEY CLUSTERED ([Id])
);
GO

CREATE TABLE [dbo].[Tenants] (
    [Id] bigint IDENTITY(1,1) NOT NULL,
    [Key] nvarchar(256) NOT NULL,
    [CompanyName] nvarchar(200) NULL,
    [DisplayName] nvarchar(200) NULL,
    [Website] nvarchar(400) NULL,
    [CreatedAt] datetime2 NOT NULL,
    CONSTRAINT [PK_Tenants] PRIMARY KEY CLUSTERED ([Id])
);
GO

CREATE TABLE [dbo].[UserRoles] (
    [UserId] bigint NOT NULL,
    [Role] nvarchar(50) NOT NULL,
    [CreatedAt] datetime2 NOT NULL,
    CONSTRAINT [PK_UserRoles] PRIMARY KEY CLUSTERED ([UserId], [Role])
);
GO

CREATE TABLE [dbo].[UserTenants] (
    [UserId] bigint NOT NULL,
    [TenantId] bigint NOT NULL,
    [CreatedAt] datetime2 NOT NULL,
    CONSTRAINT [PK_UserTenants] PRIMARY KEY CLUSTERED ([UserId], [TenantId])
);
GO

CREATE TABLE [dbo].[UserAccounts] (
    [UserId] bigint NOT NULL,
    [AccountId] bigint NOT NULL,
    CONSTRAINT [PK_UserAccounts] PRIMARY KEY CLUSTERED ([UserId], [AccountId])
);
GO

CREATE TABLE [dbo].[RoleFeatures] (
    [Level] nvarchar(50) NOT NULL,
    [Role] nvarchar(50) NOT NULL,
    [Feature] nvarchar(100) NOT NULL,
    [CreatedAt] datetime2 NOT NULL,
    CONSTRAINT [PK_RoleFeatures] PRIMARY KEY CLUSTERED ([Level], [Role], [Feature])
);
GO

CREATE TABLE [dbo].[Blobs] (
    [Id] uniqueidentifier NOT NULL,
    [FilePath] nvarchar(1000) NOT NULL,
    [OriginalName] nvarchar(260) NULL,
    [ContentType] nvarchar(200) NULL,
    [CreatedAt] datetime2 NOT NULL,
    CONSTRAINT [PK_Blobs] PRIMARY KEY CLUSTERED ([Id])
);
GO

CREATE TABLE [dbo].[Messages] (
    [Id] uniqueidentifier NOT NULL,
    [Priority] int NOT NULL,
    [DoNotDispatchBefore] datetime2 NULL,
    [InvisibleUntil] datetime2 NULL,
    [DispatchedAt] datetime2 NULL,
    [FromAddressType] nvarchar(400) NOT NULL,
    [FromAddress] nvarchar(max) NOT NULL,
    [ToAddressListType] nvarchar(400) NOT NULL,
    [ToAddressList] nvarchar(max) NOT NULL,
    [CustomDataType] nvarchar(400) NOT NULL,
    [CustomData] nvarchar(max) NOT NULL,
    [CreatedAt] datetime2 NOT NULL,
    CONSTRAINT [PK_Messages] PRIMARY KEY CLUSTERED ([Id])
);
GO

CREATE TABLE [dbo].[Templates] (
    [Id] bigint IDENTITY(1,1) NOT NULL,
    [Key] nvarchar(256) NOT NULL,
    [TenantId] bigint NULL,
    [CustomData] nvarchar(max) NOT NULL,
    [CreatedAt] datetime2 NOT NULL,
    CONSTRAINT [PK_Templates] PRIMARY KEY CLUSTERED ([Id])
);
GO

CREATE TABLE [dbo].[Addresses] (
    [Id] uniqueidentifier NOT NULL,
    [TenantId] bigint NULL,
    [Type] nvarchar(1) NOT NULL,
    [Line1] nvarchar(200) NULL,
    [Line2] nvarchar(200) NULL,
    [Line3] nvarchar(200) NULL,
    [City] nvarchar(100) NULL,
    [State] nvarchar(100) NULL,
    [CountryCode] nvarchar(3) NULL,
    [PostalCode] nvarchar(20) NULL,
    [CreatedAt] datetime2 NOT NULL,
    CONSTRAINT [PK_Addresses] PRIMARY KEY CLUSTERED ([Id])
);
GO

CREATE TABLE [dbo].[Phones] (
    [Id] uniqueidentifier NOT NULL,
    [TenantId] bigint NULL,
    [AreaCode] nvarchar(10) NULL,
    [Number] nvarchar(30) NULL,
    [Extension] nvarchar(10) NULL,
    [CreatedAt] datetime2 NOT NULL,
    CONSTRAINT [PK_Phones] PRIMARY KEY CLUSTERED ([Id])
);
GO

CREATE TABLE [dbo].[InstanceSetups] (
    [Id] uniqueidentifier NOT NULL,
    [TenantId] bigint NULL,
    [ThemeName] nvarchar(100) NULL,
    [LayoutName] nvarchar(100) NULL,
    [ColorForH1] nvarchar(50) NULL,
    [ColorForText] nvarchar(50) NULL,
    [ColorForHeader] nvarchar(50) NULL,
    [ColorForHighlightedArea] nvarchar(50) NULL,
    [LogoImageBlobId] uniqueidentifier NULL,
    [CreatedAt] datetime2 NOT NULL,
    CONSTRAINT [PK_InstanceSetups] PRIMARY KEY CLUSTERED ([Id])
);
GO

ALTER TABLE [dbo].[Credentials] ADD CONSTRAINT [FK_Credentials_Users]
    FOREIGN KEY ([UserId]) REFERENCES [dbo].[Users] ([Id]);
GO
