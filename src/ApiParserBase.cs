// API結果を返すパーサの基底クラスです。

public abstract class ApiParserBase {
}
