// Exemplo: encurta cada URL dada na linha de comando e imprime a URL curta de cada uma.
#:project ../src/IxraRen.csproj

foreach (var url in args)
    Console.WriteLine(await IxraRen.Shorty.EncurtarURL(url));
