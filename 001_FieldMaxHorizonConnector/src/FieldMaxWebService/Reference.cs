#pragma warning disable 1591

namespace FieldMaxHorizonConnector.FieldMaxWebService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetVolumeDataRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string CustName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string License;
        
        public GetVolumeDataRequest() {
        }
        
        public GetVolumeDataRequest(string CustName, string License) {
            this.CustName = CustName;
            this.License = License;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetVolumeDataResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http:\\connector.example\\wservice\\wsdl?", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Data.DataSet DataSet;
        
        public GetVolumeDataResponse() {
        }
        
        public GetVolumeDataResponse(System.Data.DataSet DataSet) {
            this.DataSet = DataSet;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SuccessTransactionsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string CustName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string License;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string Ids;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string EntityName;
        
        public SuccessTransactionsRequest() {
        }
        
        public SuccessTransactionsRequest(string CustName, string License, string Ids, string EntityName) {
            this.CustName = CustName;
            this.License = License;
            this.Ids = Ids;
            this.EntityName = EntityName;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SuccessTransactionsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http:\\connector.example\\wservice\\wsdl?", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string @string;
        
        public SuccessTransactionsResponse() {
        }
        
        public SuccessTransactionsResponse(string @string) {
            this.@string = @string;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetApplicationRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string CustName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string License;
        
        public GetApplicationRequest() {
        }
        
        public GetApplicationRequest(string CustName, string License) {
            this.CustName = CustName;
            this.License = License;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetApplicationResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http:\\connector.example\\wservice\\wsdl?", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Data.DataSet DataSet;
        
        public GetApplicationResponse() {
        }
        
        public GetApplicationResponse(System.Data.DataSet DataSet) {
            this.DataSet = DataSet;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetTransactionsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string Customer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string License;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string EntityName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string StartId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        public string EndId;
        
        public GetTransactionsRequest() {
        }
        
        public GetTransactionsRequest(string Customer, string License, string EntityName, string StartId, string EndId) {
            this.Customer = Customer;
            this.License = License;
            this.EntityName = EntityName;
            this.StartId = StartId;
            this.EndId = EndId;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetTransactionsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http:\\connector.example\\wservice\\wsdl?", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Data.DataSet DataSet;
        
        public GetTransactionsResponse() {
        }
        
        public GetTransactionsResponse(System.Data.DataSet DataSet) {
            this.DataSet = DataSet;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetTallySalesOrderRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string Customer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string License;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string TallySOVoucherId;
        
        public GetTallySalesOrderRequest() {
        }
        
        public GetTallySalesOrderRequest(string Customer, string License, string TallySOVoucherId) {
            this.Customer = Customer;
            this.License = License;
            this.TallySOVoucherId = TallySOVoucherId;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetTallySalesOrderResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http:\\connector.example\\wservice\\wsdl?", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Data.DataSet DataSet;
        
        public GetTallySalesOrderResponse() {
        }
        
        public GetTallySalesOrderResponse(System.Data.DataSet DataSet) {
            this.DataSet = DataSet;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetTallyCollectionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string Customer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string License;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string TallyCOVoucherId;
        
        public GetTallyCollectionRequest() {
        }
        
        public GetTallyCollectionRequest(string Customer, string License, string TallyCOVoucherId) {
            this.Customer = Customer;
            this.License = License;
            this.TallyCOVoucherId = TallyCOVoucherId;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetTallyCollectionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http:\\connector.example\\wservice\\wsdl?", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Data.DataSet DataSet;
        
        public GetTallyCollectionResponse() {
        }
        
        public GetTallyCollectionResponse(System.Data.DataSet DataSet) {
            this.DataSet = DataSet;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class BlockTransactionsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string CustName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string License;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string Id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string EntityName;
        
        public BlockTransactionsRequest() {
        }
        
        public BlockTransactionsRequest(string CustName, string License, string Id, string EntityName) {
            this.CustName = CustName;
            this.License = License;
            this.Id = Id;
            this.EntityName = EntityName;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class BlockTransactionsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http:\\connector.example\\wservice\\wsdl?", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string @string;
        
        public BlockTransactionsResponse() {
        }
        
        public BlockTransactionsResponse(string @string) {
            this.@string = @string;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetOrdersRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string customerCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string licenceCode;
        
        public GetOrdersRequest() {
        }
        
        public GetOrdersRequest(string customerCode, string licenceCode) {
            this.customerCode = customerCode;
            this.licenceCode = licenceCode;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetOrdersResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http:\\connector.example\\wservice\\wsdl?", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Data.DataTable DataTable;
        
        public GetOrdersResponse() {
        }
        
        public GetOrdersResponse(System.Data.DataTable DataTable) {
            this.DataTable = DataTable;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetPaymentsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string customerCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string licenceCode;
        
        public GetPaymentsRequest() {
        }
        
        public GetPaymentsRequest(string customerCode, string licenceCode) {
            this.customerCode = customerCode;
            this.licenceCode = licenceCode;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetPaymentsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http:\\connector.example\\wservice\\wsdl?", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Data.DataTable DataTable;
        
        public GetPaymentsResponse() {
        }
        
        public GetPaymentsResponse(System.Data.DataTable DataTable) {
            this.DataTable = DataTable;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetHorizonShopMasterRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string shops;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string Customer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string License;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string DistributorName;
        
        public GetHorizonShopMasterRequest() {
        }
        
        public GetHorizonShopMasterRequest(string shops, string Customer, string License, string DistributorName) {
            this.shops = shops;
            this.Customer = Customer;
            this.License = License;
            this.DistributorName = DistributorName;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetHorizonShopMasterResponse {
        
        public GetHorizonShopMasterResponse() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetHorizonProductMasterRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string jsonProducts;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string Customer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string License;
        
        public GetHorizonProductMasterRequest() {
        }
        
        public GetHorizonProductMasterRequest(string jsonProducts, string Customer, string License) {
            this.jsonProducts = jsonProducts;
            this.Customer = Customer;
            this.License = License;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetHorizonProductMasterResponse {
        
        public GetHorizonProductMasterResponse() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetHorizonStockMasterRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string StockDs;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string Customer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string License;
        
        public GetHorizonStockMasterRequest() {
        }
        
        public GetHorizonStockMasterRequest(string StockDs, string Customer, string License) {
            this.StockDs = StockDs;
            this.Customer = Customer;
            this.License = License;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetHorizonStockMasterResponse {
        
        public GetHorizonStockMasterResponse() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetHorizonProductPriceMasterRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string ProductPriceDs;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string Customer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string License;
        
        public GetHorizonProductPriceMasterRequest() {
        }
        
        public GetHorizonProductPriceMasterRequest(string ProductPriceDs, string Customer, string License) {
            this.ProductPriceDs = ProductPriceDs;
            this.Customer = Customer;
            this.License = License;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetHorizonProductPriceMasterResponse {
        
        public GetHorizonProductPriceMasterResponse() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetHorizonOSRMasterRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string OSRDs;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string Customer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string License;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string DistributorName;
        
        public GetHorizonOSRMasterRequest() {
        }
        
        public GetHorizonOSRMasterRequest(string OSRDs, string Customer, string License, string DistributorName) {
            this.OSRDs = OSRDs;
            this.Customer = Customer;
            this.License = License;
            this.DistributorName = DistributorName;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetHorizonOSRMasterResponse {
        
        public GetHorizonOSRMasterResponse() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetHorizonMoveToActualRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string Customer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string License;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string DistributorName;
        
        public GetHorizonMoveToActualRequest() {
        }
        
        public GetHorizonMoveToActualRequest(string Customer, string License, string DistributorName) {
            this.Customer = Customer;
            this.License = License;
            this.DistributorName = DistributorName;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetHorizonMoveToActualResponse {
        
        public GetHorizonMoveToActualResponse() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetQuickbookOrdersRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string Customer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string License;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string EntityName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string StartId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        public string EndId;
        
        public GetQuickbookOrdersRequest() {
        }
        
        public GetQuickbookOrdersRequest(string Customer, string License, string EntityName, string StartId, string EndId) {
            this.Customer = Customer;
            this.License = License;
            this.EntityName = EntityName;
            this.StartId = StartId;
            this.EndId = EndId;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetQuickbookOrdersResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http:\\connector.example\\wservice\\wsdl?", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Data.DataSet DataSet;
        
        public GetQuickbookOrdersResponse() {
        }
        
        public GetQuickbookOrdersResponse(System.Data.DataSet DataSet) {
            this.DataSet = DataSet;
        }
    }
}

#pragma warning restore 1591
