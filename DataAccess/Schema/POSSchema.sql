-- Base schema of the POS database, run once by an administrator on an empty database.
-- It holds the tables as they stood before the 0.0.35 and 0.0.36 updates; update-database then adds
-- StockBatch (0.0.35), Order.Token, CounterStation and StationToken (0.0.36).
SET ANSI_NULLS ON
GO
SET QUOTED_IDENTIFIER ON
GO
CREATE TABLE [dbo].[AuthorizedClient](
	[ClientID] [bigint] IDENTITY(1,1) NOT NULL,
	[Username] [nvarchar](250) NULL,
	[Workstation] [nvarchar](250) NULL,
	[IPAddress] [nvarchar](250) NULL,
	[MacAddress] [nvarchar](250) NULL,
	[Password] [nvarchar](250) NULL,
	[Feature] [nvarchar](max) NULL,
	[Approved] [bit] NULL,
	[Blocked] [bit] NULL,
	[Override] [bit] NULL,
	[RequestTime] [datetime] NULL,
	[ApprovalTime] [datetime] NULL,
 CONSTRAINT [PK_AuthorizedClient] PRIMARY KEY CLUSTERED 
(
	[ClientID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[Category](
	[UID] [uniqueidentifier] NOT NULL,
	[Name] [nvarchar](250) NULL,
	[Tag] [nvarchar](250) NULL,
	[Description] [nvarchar](max) NULL,
	[UserID] [nvarchar](450) NULL,
 CONSTRAINT [PK_Category] PRIMARY KEY CLUSTERED 
(
	[UID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[City](
	[UID] [uniqueidentifier] NOT NULL,
	[Name] [nvarchar](250) NULL,
	[Description] [nvarchar](max) NULL,
	[UserID] [nvarchar](450) NULL,
 CONSTRAINT [PK_City] PRIMARY KEY CLUSTERED 
(
	[UID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[Color](
	[UID] [uniqueidentifier] NOT NULL,
	[Name] [nvarchar](250) NULL,
	[Description] [nvarchar](max) NULL,
	[UserID] [nvarchar](450) NULL,
 CONSTRAINT [PK_Color] PRIMARY KEY CLUSTERED 
(
	[UID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[Manufacturer](
	[UID] [uniqueidentifier] NOT NULL,
	[Name] [nvarchar](250) NULL,
	[Description] [nvarchar](max) NULL,
	[UserID] [nvarchar](450) NULL,
 CONSTRAINT [PK_Manufacturer] PRIMARY KEY CLUSTERED 
(
	[UID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[ServiceType](
	[UID] [uniqueidentifier] NOT NULL,
	[Name] [nvarchar](250) NULL,
	[Description] [nvarchar](max) NULL,
	[UserID] [nvarchar](450) NULL,
 CONSTRAINT [PK_ServiceType] PRIMARY KEY CLUSTERED 
(
	[UID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[Unit](
	[UID] [uniqueidentifier] NOT NULL,
	[Name] [nvarchar](250) NULL,
	[Description] [nvarchar](max) NULL,
	[UserID] [nvarchar](450) NULL,
 CONSTRAINT [PK_Unit] PRIMARY KEY CLUSTERED 
(
	[UID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[OrderType](
	[UID] [uniqueidentifier] NOT NULL,
	[Name] [nvarchar](250) NULL,
	[Description] [nvarchar](max) NULL,
	[UserID] [nvarchar](450) NULL,
 CONSTRAINT [PK_OrderType] PRIMARY KEY CLUSTERED 
(
	[UID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[OrderStatusType](
	[UID] [uniqueidentifier] NOT NULL,
	[Name] [nvarchar](250) NULL,
	[Description] [nvarchar](max) NULL,
	[UserID] [nvarchar](450) NULL,
 CONSTRAINT [PK_OrderStatusType] PRIMARY KEY CLUSTERED 
(
	[UID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[ExpenseType](
	[UID] [uniqueidentifier] NOT NULL,
	[Name] [nvarchar](250) NULL,
	[Description] [nvarchar](max) NULL,
	[UserID] [nvarchar](450) NULL,
	[RegistrationTime] [datetime] NULL,
	[RowVersion] [timestamp] NOT NULL,
 CONSTRAINT [PK_ExpenseType] PRIMARY KEY CLUSTERED 
(
	[UID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[Place](
	[UID] [uniqueidentifier] NOT NULL,
	[Name] [nvarchar](250) NULL,
	[Description] [nvarchar](max) NULL,
	[UserID] [nvarchar](450) NULL,
	[RegistrationTime] [datetime] NULL,
	[RowVersion] [timestamp] NOT NULL,
 CONSTRAINT [PK_Place] PRIMARY KEY CLUSTERED 
(
	[UID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[Expense](
	[UID] [uniqueidentifier] NOT NULL,
	[ExpenseID] [uniqueidentifier] NULL,
	[PlaceID] [uniqueidentifier] NULL,
	[ExpenseTime] [datetime] NOT NULL,
	[Amount] [decimal](18, 2) NOT NULL,
	[RemainingAmount] [decimal](18, 2) NULL,
	[IncomeTax] [decimal](18, 2) NULL,
	[SalesTax] [decimal](18, 2) NULL,
	[Description] [nvarchar](max) NULL,
	[RowVersion] [timestamp] NOT NULL,
 CONSTRAINT [PK_Expense] PRIMARY KEY CLUSTERED 
(
	[UID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[Company](
	[UID] [uniqueidentifier] NOT NULL,
	[LegalName] [nvarchar](250) NULL,
	[LegalCode] [nvarchar](250) NULL,
	[NTN] [nvarchar](250) NULL,
	[STRN] [nvarchar](250) NULL,
	[Secretary] [nvarchar](250) NULL,
	[Description] [nvarchar](max) NULL,
	[Address] [nvarchar](max) NULL,
	[City] [nvarchar](250) NULL,
	[State] [nvarchar](250) NULL,
	[Country] [nvarchar](250) NULL,
	[PostalCode] [nvarchar](250) NULL,
	[Cell] [nvarchar](250) NULL,
	[Phone] [nvarchar](250) NULL,
	[Email] [nvarchar](250) NULL,
	[UserID] [nvarchar](450) NULL,
	[RegistrationTime] [datetime] NULL,
	[RowVersion] [timestamp] NOT NULL,
 CONSTRAINT [PK_Company] PRIMARY KEY CLUSTERED 
(
	[UID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[Product](
	[UID] [uniqueidentifier] NOT NULL,
	[Name] [nvarchar](250) NULL,
	[SecondTitle] [nvarchar](250) NULL,
	[ProductName] [nvarchar](250) NULL,
	[Code] [nvarchar](250) NULL,
	[Reference] [nvarchar](250) NULL,
	[Description] [nvarchar](max) NULL,
	[Category] [nvarchar](250) NULL,
	[Manufacturer] [nvarchar](250) NULL,
	[Color] [nvarchar](250) NULL,
	[Picture] [nvarchar](max) NULL,
	[PlaceName] [nvarchar](250) NULL,
	[PurchaseCost] [decimal](18, 2) NOT NULL,
	[SalesPrice] [decimal](18, 2) NOT NULL,
	[PublishedPrice] [decimal](18, 2) NULL,
	[Discount] [decimal](18, 2) NULL,
	[Commission] [decimal](18, 2) NULL,
	[IncomeTax] [decimal](18, 2) NULL,
	[SalesTax] [decimal](18, 2) NULL,
	[SalesTaxRate] [decimal](18, 2) NULL,
	[IncomeTaxRate] [decimal](18, 2) NULL,
	[FurtherTax] [decimal](18, 2) NULL,
	[StockLevel] [int] NULL,
	[AvailableQuantity] [int] NULL,
	[AvailableOpenQuantity] [int] NULL,
	[Published] [bit] NULL,
	[Top] [bit] NULL,
	[Favourite] [bit] NULL,
	[UserID] [nvarchar](450) NULL,
	[RegistrationTime] [datetime] NULL,
	[RowVersion] [timestamp] NOT NULL,
 CONSTRAINT [PK_Product] PRIMARY KEY CLUSTERED 
(
	[UID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[Stock](
	[UID] [uniqueidentifier] NOT NULL,
	[ProductID] [uniqueidentifier] NULL,
	[ProductCode] [nvarchar](250) NULL,
	[ProductName] [nvarchar](250) NULL,
	[PlaceID] [uniqueidentifier] NULL,
	[PlaceName] [nvarchar](250) NULL,
	[Quantity] [int] NOT NULL,
	[Description] [nvarchar](max) NULL,
	[UserID] [nvarchar](450) NULL,
 CONSTRAINT [PK_Stock] PRIMARY KEY CLUSTERED 
(
	[UID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[StockTransaction](
	[UID] [uniqueidentifier] NOT NULL,
	[TransactionTime] [datetime] NOT NULL,
	[SupplierID] [uniqueidentifier] NULL,
	[RefName] [nvarchar](250) NULL,
	[LegalName] [nvarchar](250) NULL,
	[RefNumber] [nvarchar](250) NULL,
	[LinkTransaction] [uniqueidentifier] NULL,
	[Address] [nvarchar](max) NULL,
	[Note] [nvarchar](max) NULL,
	[Active] [bit] NULL,
	[Credit] [bit] NULL,
	[TotalPurchase] [decimal](18, 2) NOT NULL,
	[TotalPayments] [decimal](18, 2) NOT NULL,
	[DiscountAmount] [decimal](18, 2) NULL,
	[DiscountTotal] [decimal](18, 2) NULL,
	[UserID] [nvarchar](450) NULL,
	[RowVersion] [timestamp] NOT NULL,
 CONSTRAINT [PK_StockTransaction] PRIMARY KEY CLUSTERED 
(
	[UID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[StockPurchased](
	[UID] [uniqueidentifier] NOT NULL,
	[StockID] [uniqueidentifier] NULL,
	[StockTime] [datetime] NOT NULL,
	[LegalID] [nvarchar](250) NULL,
	[PurchaseID] [nvarchar](250) NULL,
	[PlaceID] [uniqueidentifier] NULL,
	[ProductID] [uniqueidentifier] NULL,
	[ProductCode] [nvarchar](250) NULL,
	[ProductName] [nvarchar](250) NULL,
	[PlaceName] [nvarchar](250) NULL,
	[Description] [nvarchar](max) NULL,
	[Quantity] [int] NOT NULL,
	[UnitPrice] [decimal](18, 2) NOT NULL,
	[SalesPrice] [decimal](18, 2) NULL,
	[Commission] [decimal](18, 2) NULL,
	[IncomeTax] [decimal](18, 2) NULL,
	[SalesTax] [decimal](18, 2) NULL,
	[Total] [decimal](18, 2) NOT NULL,
	[RowVersion] [timestamp] NOT NULL,
 CONSTRAINT [PK_StockPurchased] PRIMARY KEY CLUSTERED 
(
	[UID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[StockPayment](
	[UID] [uniqueidentifier] NOT NULL,
	[TransactionID] [uniqueidentifier] NULL,
	[PaymentTime] [datetime] NOT NULL,
	[Amount] [decimal](18, 2) NOT NULL,
	[Note] [nvarchar](max) NULL,
	[UserID] [nvarchar](450) NULL,
	[RowVersion] [timestamp] NOT NULL,
 CONSTRAINT [PK_StockPayment] PRIMARY KEY CLUSTERED 
(
	[UID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[SalesTransaction](
	[UID] [uniqueidentifier] NOT NULL,
	[TransactionTime] [datetime] NOT NULL,
	[BuyerID] [uniqueidentifier] NULL,
	[RefName] [nvarchar](250) NULL,
	[LegalName] [nvarchar](250) NULL,
	[RefNumber] [nvarchar](250) NULL,
	[LinkTransaction] [uniqueidentifier] NULL,
	[Address] [nvarchar](max) NULL,
	[Note] [nvarchar](max) NULL,
	[Active] [bit] NULL,
	[Credit] [bit] NULL,
	[TotalSales] [decimal](18, 2) NOT NULL,
	[TotalPayments] [decimal](18, 2) NOT NULL,
	[DiscountAmount] [decimal](18, 2) NULL,
	[DiscountTotal] [decimal](18, 2) NULL,
	[OtherTax] [decimal](18, 2) NULL,
	[TaxNumber] [nvarchar](250) NULL,
	[InvoiceType] [int] NULL,
	[PaymentMode] [int] NULL,
	[ReferenceID] [nvarchar](250) NULL,
	[IntegrationNumber1] [nvarchar](250) NULL,
	[IntegrationNumber2] [nvarchar](250) NULL,
	[IntegrationError] [nvarchar](max) NULL,
	[IntegrationMessage] [nvarchar](max) NULL,
	[UserID] [nvarchar](450) NULL,
	[RowVersion] [timestamp] NOT NULL,
 CONSTRAINT [PK_SalesTransaction] PRIMARY KEY CLUSTERED 
(
	[UID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[StockSold](
	[UID] [uniqueidentifier] NOT NULL,
	[StockID] [uniqueidentifier] NULL,
	[StockTime] [datetime] NOT NULL,
	[LegalID] [nvarchar](250) NULL,
	[LegalCode] [nvarchar](250) NULL,
	[SalesID] [nvarchar](250) NULL,
	[ReferenceID] [nvarchar](250) NULL,
	[InventoryCode] [nvarchar](250) NULL,
	[PlaceID] [uniqueidentifier] NULL,
	[ProductID] [uniqueidentifier] NULL,
	[ProductCode] [nvarchar](250) NULL,
	[ProductName] [nvarchar](250) NULL,
	[PlaceName] [nvarchar](250) NULL,
	[Description] [nvarchar](max) NULL,
	[Quantity] [int] NOT NULL,
	[OpenQuantity] [int] NULL,
	[PackQuantity] [int] NULL,
	[UnitPrice] [decimal](18, 2) NOT NULL,
	[SalesPrice] [decimal](18, 2) NULL,
	[Discount] [decimal](18, 2) NULL,
	[TaxRate] [decimal](18, 2) NULL,
	[SalesTax] [decimal](18, 2) NULL,
	[IncomeTax] [decimal](18, 2) NULL,
	[OtherTax] [decimal](18, 2) NULL,
	[Expense] [decimal](18, 2) NULL,
	[Total] [decimal](18, 2) NOT NULL,
	[RowVersion] [timestamp] NOT NULL,
 CONSTRAINT [PK_StockSold] PRIMARY KEY CLUSTERED 
(
	[UID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[SalesPayment](
	[UID] [uniqueidentifier] NOT NULL,
	[TransactionID] [uniqueidentifier] NULL,
	[PaymentTime] [datetime] NOT NULL,
	[Amount] [decimal](18, 2) NOT NULL,
	[Note] [nvarchar](max) NULL,
	[UserID] [nvarchar](450) NULL,
	[RowVersion] [timestamp] NOT NULL,
 CONSTRAINT [PK_SalesPayment] PRIMARY KEY CLUSTERED 
(
	[UID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[CODSale](
	[UID] [uniqueidentifier] NOT NULL,
	[TransactionID] [uniqueidentifier] NULL,
	[SaleTime] [datetime] NOT NULL,
	[Amount] [decimal](18, 2) NOT NULL,
	[Address] [nvarchar](max) NULL,
	[Cell] [nvarchar](250) NULL,
	[Note] [nvarchar](max) NULL,
	[UserID] [nvarchar](450) NULL,
 CONSTRAINT [PK_CODSale] PRIMARY KEY CLUSTERED 
(
	[UID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[Order](
	[UID] [uniqueidentifier] NOT NULL,
	[OrderNo] [bigint] NOT NULL,
	[OrderTime] [datetime] NOT NULL,
	[OrderType] [nvarchar](250) NULL,
	[Status] [nvarchar](250) NULL,
	[Title] [nvarchar](250) NULL,
	[Company] [nvarchar](250) NULL,
	[Address] [nvarchar](max) NULL,
	[City] [nvarchar](250) NULL,
	[Country] [nvarchar](250) NULL,
	[PostalCode] [nvarchar](250) NULL,
	[Cell] [nvarchar](250) NULL,
	[Email] [nvarchar](250) NULL,
	[Remarks] [nvarchar](max) NULL,
	[SecretWord] [nvarchar](250) NULL,
	[RowVersion] [timestamp] NOT NULL,
 CONSTRAINT [PK_Order] PRIMARY KEY CLUSTERED 
(
	[UID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[OrderItem](
	[UID] [uniqueidentifier] NOT NULL,
	[OrderID] [uniqueidentifier] NULL,
	[ItemID] [uniqueidentifier] NULL,
	[ItemCode] [nvarchar](250) NULL,
	[ItemName] [nvarchar](250) NULL,
	[Quantity] [int] NOT NULL,
	[Cost] [decimal](18, 2) NOT NULL,
	[Discount] [decimal](18, 2) NULL,
	[Description] [nvarchar](max) NULL,
	[RowVersion] [timestamp] NOT NULL,
 CONSTRAINT [PK_OrderItem] PRIMARY KEY CLUSTERED 
(
	[UID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
) ON [PRIMARY]
GO
