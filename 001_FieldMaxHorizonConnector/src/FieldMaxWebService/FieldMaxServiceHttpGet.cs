namespace FieldMaxHorizonConnector.FieldMaxWebService {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http:\\connector.example\\wservice\\wsdl?", ConfigurationName="FieldMaxWebService.FieldMaxServiceHttpGet")]
    public interface FieldMaxServiceHttpGet {
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetVolumeDataReq" +
            "uest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetVolumeDataRespo" +
            "nse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        FieldMaxHorizonConnector.FieldMaxWebService.GetVolumeDataResponse GetVolumeData(FieldMaxHorizonConnector.FieldMaxWebService.GetVolumeDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/SuccessTransa" +
            "ctionsRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/SuccessTransa" +
            "ctionsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        FieldMaxHorizonConnector.FieldMaxWebService.SuccessTransactionsResponse SuccessTransactions(FieldMaxHorizonConnector.FieldMaxWebService.SuccessTransactionsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetApplicat" +
            "ionRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetApplicat" +
            "ionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        FieldMaxHorizonConnector.FieldMaxWebService.GetApplicationResponse GetApplication(FieldMaxHorizonConnector.FieldMaxWebService.GetApplicationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetTransac" +
            "tionsRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetTransac" +
            "tionsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        FieldMaxHorizonConnector.FieldMaxWebService.GetTransactionsResponse GetTransactions(FieldMaxHorizonConnector.FieldMaxWebService.GetTransactionsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetTallySa" +
            "lesOrderRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetTallySa" +
            "lesOrderResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        FieldMaxHorizonConnector.FieldMaxWebService.GetTallySalesOrderResponse GetTallySalesOrder(FieldMaxHorizonConnector.FieldMaxWebService.GetTallySalesOrderRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetTallyC" +
            "ollectionRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetTallyC" +
            "ollectionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        FieldMaxHorizonConnector.FieldMaxWebService.GetTallyCollectionResponse GetTallyCollection(FieldMaxHorizonConnector.FieldMaxWebService.GetTallyCollectionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/BlockTrans" +
            "actionsRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/BlockTrans" +
            "actionsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        FieldMaxHorizonConnector.FieldMaxWebService.BlockTransactionsResponse BlockTransactions(FieldMaxHorizonConnector.FieldMaxWebService.BlockTransactionsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetOrders" +
            "Request", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetOrders" +
            "Response")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        FieldMaxHorizonConnector.FieldMaxWebService.GetOrdersResponse GetOrders(FieldMaxHorizonConnector.FieldMaxWebService.GetOrdersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetPayments" +
            "Request", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetPayments" +
            "Response")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        FieldMaxHorizonConnector.FieldMaxWebService.GetPaymentsResponse GetPayments(FieldMaxHorizonConnector.FieldMaxWebService.GetPaymentsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetHorizon" +
            "ShopMasterRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetHorizon" +
            "ShopMasterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        FieldMaxHorizonConnector.FieldMaxWebService.GetHorizonShopMasterResponse GetHorizonShopMaster(FieldMaxHorizonConnector.FieldMaxWebService.GetHorizonShopMasterRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetHorizon" +
            "ProductMasterRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetHorizon" +
            "ProductMasterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        FieldMaxHorizonConnector.FieldMaxWebService.GetHorizonProductMasterResponse GetHorizonProductMaster(FieldMaxHorizonConnector.FieldMaxWebService.GetHorizonProductMasterRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetHorizon" +
            "StockMasterRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetHorizon" +
            "StockMasterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        FieldMaxHorizonConnector.FieldMaxWebService.GetHorizonStockMasterResponse GetHorizonStockMaster(FieldMaxHorizonConnector.FieldMaxWebService.GetHorizonStockMasterRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetHorizon" +
            "ProductPriceMasterRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetHorizon" +
            "ProductPriceMasterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        FieldMaxHorizonConnector.FieldMaxWebService.GetHorizonProductPriceMasterResponse GetHorizonProductPriceMaster(FieldMaxHorizonConnector.FieldMaxWebService.GetHorizonProductPriceMasterRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetHorizon" +
            "OSRMasterRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetHorizon" +
            "OSRMasterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        FieldMaxHorizonConnector.FieldMaxWebService.GetHorizonOSRMasterResponse GetHorizonOSRMaster(FieldMaxHorizonConnector.FieldMaxWebService.GetHorizonOSRMasterRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetHorizon" +
            "MoveToActualRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetHorizon" +
            "MoveToActualResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        FieldMaxHorizonConnector.FieldMaxWebService.GetHorizonMoveToActualResponse GetHorizonMoveToActual(FieldMaxHorizonConnector.FieldMaxWebService.GetHorizonMoveToActualRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetQuickboo" +
            "kOrdersRequest", ReplyAction="http:\\connector.example\\wservice\\wsdl?/FieldMaxServiceHttpGet/GetQuickboo" +
            "kOrdersResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        FieldMaxHorizonConnector.FieldMaxWebService.GetQuickbookOrdersResponse GetQuickbookOrders(FieldMaxHorizonConnector.FieldMaxWebService.GetQuickbookOrdersRequest request);
    }
}
