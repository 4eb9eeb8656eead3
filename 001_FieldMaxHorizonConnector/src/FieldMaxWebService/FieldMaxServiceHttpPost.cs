namespace FieldMaxHorizonConnector.FieldMaxWebService {
    using System.Data;
    

    [System.ServiceModel.ServiceContractAttribute(Namespace="http:\\connector.example\\wservice\\wsdl?", ConfigurationName="FieldMaxWebService.FieldMaxServiceHttpPost")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public interface FieldMaxServiceHttpPost {
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetVolumeDataRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetVolumeDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        GetVolumeDataResponse1 GetVolumeData(GetVolumeDataRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/SuccessTransactionsRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/SuccessTransactionsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        SuccessTransactionsResponse1 SuccessTransactions(SuccessTransactionsRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetApplicationRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetApplicationResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        GetApplicationResponse1 GetApplication(GetApplicationRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetTransactionsRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetTransactionsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        GetTransactionsResponse1 GetTransactions(GetTransactionsRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetTallySalesOrderRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetTallySalesOrderResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        GetTallySalesOrderResponse1 GetTallySalesOrder(GetTallySalesOrderRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetTallyCollectionRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetTallyCollectionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        GetTallyCollectionResponse1 GetTallyCollection(GetTallyCollectionRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/BlockTransactionsRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/BlockTransactionsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        BlockTransactionsResponse1 BlockTransactions(BlockTransactionsRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetOrdersRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetOrdersResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        GetOrdersResponse1 GetOrders(GetOrdersRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetPaymentsRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetPaymentsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        GetPaymentsResponse1 GetPayments(GetPaymentsRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetHorizonShopMasterRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetHorizonShopMasterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        GetHorizonShopMasterResponse1 GetHorizonShopMaster(GetHorizonShopMasterRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetHorizonProductMasterRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetHorizonProductMasterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        GetHorizonProductMasterResponse1 GetHorizonProductMaster(GetHorizonProductMasterRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetHorizonStockMasterRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetHorizonStockMasterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        GetHorizonStockMasterResponse1 GetHorizonStockMaster(GetHorizonStockMasterRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetHorizonProductPriceMasterRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetHorizonProductPriceMasterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        GetHorizonProductPriceMasterResponse1 GetHorizonProductPriceMaster(GetHorizonProductPriceMasterRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetHorizonOSRMasterRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetHorizonOSRMasterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        GetHorizonOSRMasterResponse1 GetHorizonOSRMaster(GetHorizonOSRMasterRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetHorizonMoveToActualRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetHorizonMoveToActualResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        GetHorizonMoveToActualResponse1 GetHorizonMoveToActual(GetHorizonMoveToActualRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetQuickbookOrdersRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpPost/GetQuickbookOrdersResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        GetQuickbookOrdersResponse1 GetQuickbookOrders(GetQuickbookOrdersRequest1 request);
    }

    // FieldMaxServiceSoap below repeats the contract in FieldMaxWebService.cs, which FieldMaxServiceSoapClient uses; only that copy is built.
#if FIELDMAX_REPEATED_SOAP_CONTRACT
    [System.ServiceModel.ServiceContractAttribute(Namespace="http:\\connector.example\\wservice\\wsdl?", ConfigurationName="FieldMaxWebService.FieldMaxServiceSoap")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public interface FieldMaxServiceSoap {
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/GetVolumeData", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        System.Data.DataSet GetVolumeData(string CustName, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/SuccessTransactions", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        string SuccessTransactions(string CustName, string License, string Ids, string EntityName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/GetApplication", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        System.Data.DataSet GetApplication(string CustName, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/GetTransactions", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        System.Data.DataSet GetTransactions(string Customer, string License, string EntityName, int StartId, int EndId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/UpdateProductMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        string UpdateProductMaster(System.Data.DataSet MasterDs, string Customer, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/UpdateShopMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        string UpdateShopMaster(System.Data.DataSet ShopDs, string Customer, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/UpdateProductClassMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        string UpdateProductClassMaster(System.Data.DataSet ProductClassDs, string Customer, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/UpdateProductCategoryMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        string UpdateProductCategoryMaster(System.Data.DataSet ProductCategoryDs, string Customer, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/UpdateProductPriceMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        string UpdateProductPriceMaster(System.Data.DataSet ProductPriceDs, string Customer, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/UpdateStockMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        string UpdateStockMaster(System.Data.DataSet StockDs, string Customer, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/UpdateOSReceivablesMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        string UpdateOSReceivablesMaster(System.Data.DataSet OSReceivablesDs, string Customer, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/GetTallySalesOrder", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        System.Data.DataSet GetTallySalesOrder(string Customer, string License, int TallySOVoucherId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/GetTallyCollection", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        System.Data.DataSet GetTallyCollection(string Customer, string License, int TallyCOVoucherId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/GetTallyShopMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void GetTallyShopMaster(System.Data.DataSet ShopDs, string Customer, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/GetTallyProductMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void GetTallyProductMaster(System.Data.DataSet ProductDs, string Customer, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/GetTallyStockMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void GetTallyStockMaster(System.Data.DataSet StockDs, string Customer, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/BlockTransactions", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        string BlockTransactions(string CustName, string License, int Id, string EntityName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/GetOrders", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        DataTable GetOrders(string customerCode, string licenceCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/GetPayments", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        DataTable GetPayments(string customerCode, string licenceCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/GetHorizonShopMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void GetHorizonShopMaster(string shops, string Customer, string License, string DistributorName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/GetHorizonProductMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void GetHorizonProductMaster(string jsonProducts, string Customer, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/GetHorizonStockMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void GetHorizonStockMaster(string StockDs, string Customer, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/GetHorizonProductPriceMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void GetHorizonProductPriceMaster(string ProductPriceDs, string Customer, string License);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/GetHorizonOSRMaster", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void GetHorizonOSRMaster(string OSRDs, string Customer, string License, string DistributorName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/GetHorizonMoveToActual", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        void GetHorizonMoveToActual(string Customer, string License, string DistributorName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/GetQuickbookOrders", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        System.Data.DataSet GetQuickbookOrders(string Customer, string License, string EntityName, int StartId, int EndId);
    }
#endif

}
